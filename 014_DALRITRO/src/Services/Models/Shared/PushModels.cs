/*
 * Enumerations for category shapes and storage block content types; values count from zero.
 */
namespace DALRITRO.Services.Models.Shared
{
    public enum CategoryShape { Square, Smooth, Rounded, Circle };
    public enum StorageBlockType { Html, JavaScript, Css, Json, PlainText };
}
