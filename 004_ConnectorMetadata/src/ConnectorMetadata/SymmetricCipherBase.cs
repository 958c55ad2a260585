using System;using System.Text;using System.Collections;using System.Collections.Generic;using System.Collections.Specialized;using System.Net;using System.Security;using System.Security.Cryptography;using System.ComponentModel;using System.IO;using System.Data;using System.Data.SqlTypes;using System.Data.Common; using EvdeFen.Sql;using System.Globalization;
namespace ConnectorMetadata
{
/// <summary>
/// Symmetric algorithm base exposing accessors for sizes, key and IV.
/// </summary>
internal abstract class SymmetricCipherBase: System.Security.Cryptography.SymmetricAlgorithm {

    /// <summary>
    /// Numeric modes with no named CipherMode member, used only for this class's own checks.
    /// </summary>
    internal const CipherMode ReservedMode = (CipherMode) 6;

    internal const CipherMode AuthenticatedMode = (CipherMode) 7;


   /// <summary>
   /// Get the keysize
   /// </summary>
    public virtual int GetKeySize()
    {
        int retVal = base.KeySize;
        return retVal;
    }

    /// <summary>
    /// Set the keysize
    /// </summary>
    /// <param name="value"></param>
    public virtual void SetKeySize(int value)
    {
        base.KeySize = value;
        
    }

    /// <summary>
    /// Get the BlockSize
    /// </summary>
    public virtual int GetBlockSize()
    {
        int retVal = base.BlockSize;
        return retVal;
    }


    /// <summary>
    /// Set the BlockSize
    /// </summary>
    /// <param name="value"></param>
    public virtual void SetBlockSize(int value)
    {
        base.BlockSize = value;
    }


    /// <summary>
    /// Get the FeedbackSize
    /// </summary>
    public virtual int GetFeedbackSize()
    {
        int retVal = base.FeedbackSize;
        return retVal;
    }

    /// <summary>
    /// Set the FeedbackSize
    /// </summary>
    /// <param name="value"></param>
    public virtual void SetFeedbackSize(int value)
    {
        base.FeedbackSize = value;
    }

    /// <summary>
    /// Get IV
    /// </summary>
    public virtual byte[] GetIV()
    {
        byte[] retVal = base.IV;
        return retVal;
    }

    /// <summary>
    /// Set IV
    /// </summary>
    /// <param name="value"></param>
    public virtual void SetIV(byte[] value)
    {
        // Stores a copy, so later changes to the caller's array do not reach the cipher.
        base.IV = (byte[]) value.Clone();
    }

    /// <summary>
    ///  Get Key
    /// </summary>
    public virtual byte[] GetKey() 
    {
        byte[] retVal = base.Key;
        return retVal;
    }

    /// <summary>
    /// Set Key
    /// </summary>
    /// <param name="value"></param>
    public virtual void SetKey(byte[] value) 
    {
        // Copied for the same reason as the IV.
        base.Key = (byte[]) value.Clone();
    }


    /// <summary>
    /// Get Mode
    /// </summary>
     public override CipherMode Mode 
     {
        get { 
            CipherMode retVal = base.Mode;
            return retVal;
        }

        // For CTS, the custom modes and CBC through CFB only ModeValue is written, skipping the
        // base setter's validation; others go through the base setter. ModeValue is always
        // updated.
        set {
            if (!(value == CipherMode.CTS ||
                value == ReservedMode ||
                (value >= CipherMode.CBC && value <= CipherMode.CFB) ||
                value == AuthenticatedMode)
				)
            {
                base.Mode = value;
            }

            ModeValue = value;
        }
    }

}
}
