/*
 * Tells whether a value equals its type's default, with null counting as default.
 */
namespace DALRITRO.Framework
{
    public static class GenericExtensions
    {
        public static bool IsDefault<T>(this T value)
        {
            return value?.Equals(default(T)) ?? true;
        }
    }
}
