/*
 * Pairs id bytes and token bytes with a creation value taken from Fcr.m() at construction. IsValid
 * treats a token as usable while its id is non-empty and Fcr.m() stays under createdAt plus
 * 36000000; IsOlderThan orders tokens by createdAt for SessionStore's pruning. EncodeId turns id
 * bytes into the string key that ComputeIdString and SessionStore use, and MatchesIdBytes compares
 * raw ids byte by byte.
 */
using System;
namespace ConnectorMetadata
{
    internal sealed class SessionToken
    {
        private byte[] idBytes;

        private byte[] tokenBytes;

        private long createdAt;

        private string label;

        public SessionToken(byte[] a, byte[] a_0)
        {
            // Stores the caller's arrays by reference, so later changes to them show through
            // GetIdBytes and ComputeIdString.
            this.idBytes = a;
            this.tokenBytes = a_0;
            this.createdAt = Fcr.m();
        }

        public byte[] GetIdBytes()
        {
            byte[] result = this.idBytes;
            return result;
        }

        public byte[] GetTokenBytes()
        {
            byte[] result = this.tokenBytes;
            return result;
        }

        public void SetLabel(string a)
        {
            this.label = a;
        }

        public bool MatchesLabel(string a)
        {
            bool result;
            if (a != null)
            {
                // A null argument never matches, and when label is unset no non-null argument
                // matches either.
                result = a.Equals(this.label);
                return result;
            }
            result = false;
            return result;
        }

        public string ComputeIdString()
        {
            string result = SessionToken.EncodeId(this.idBytes);
            return result;
        }

        public bool IsValid()
        {
            bool result_;
            // A missing or empty id makes the token invalid regardless of age.
            if (this.idBytes == null || this.idBytes.Length == 0)
            {
                result_ = false;
                return result_;
            }
            // Example: with createdAt 1000, the token stays valid while Fcr.m() returns less than
            // 36001000.
            bool result = Fcr.m() < this.createdAt + 36000000L;
            result_ = result;
            return result_;
        }

        public bool IsOlderThan(SessionToken a)
        {
            bool result_;
            if (a == null)
            {
                result_ = true;
                return result_;
            }
            long created = this.createdAt;
            long otherCreated = a.createdAt;
            bool result = created < otherCreated;
            result_ = result;
            return result_;
        }

        public static string EncodeId(byte[] a)
        {
            string result = FjO.jD(WKO.X(a, true));
            return result;
        }

        public bool MatchesIdBytes(byte[] a)
        {
            bool result_;
            // Lengths are compared first so the loop never indexes past idBytes; a null argument
            // or null idBytes throws here.
            if (a.Length != this.idBytes.Length)
            {
                result_ = false;
                return result_;
            }
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != this.idBytes[i])
                {
                    result_ = false;
                    return result_;
                }
            }
            result_ = true;
            return result_;
        }
    }
}
