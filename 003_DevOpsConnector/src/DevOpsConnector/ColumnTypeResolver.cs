/*
 * Turns a type code plus an optional column size, precision and scale into a ResultDataType
 * descriptor, applying limits and defaults read from a DevOpsConnection's properties. An instance
 * built with a connection reads those settings and leaves its descriptor caches empty. An instance
 * built with a null connection skips the settings and pre-builds one default descriptor per
 * handled type code, and the static SharedInstance supplies such defaults whenever a caller leaves
 * every value unspecified. ResolveDataType rejects missing values for several codes, while
 * ResolveObjectDataType fills them from DefaultColumnSizeFor and the subclass DefaultPrecision and
 * DefaultScale. Both reuse a per-instance cached descriptor when the resolved values match it, so
 * a returned object can be shared between callers.
 */
namespace DevOpsConnector
{
    using System;
    using System.Data.Common;

    using EvdeFen.Sql;
    /// <summary>
    /// Subclasses supply DefaultPrecision and DefaultScale per type code. The base constructor
    /// already calls these on the null-connection path, before the subclass constructor body has
    /// run, so overrides must not depend on state that body sets.
    /// </summary>
    internal abstract class ColumnTypeResolver
    {
        /// <summary>
        /// Every resolve path that receives no size, precision or scale reads a cached descriptor
        /// from here. It must therefore hold an instance whose caches are filled before any such
        /// call; the constructor fills them only when given a null connection. Otherwise those
        /// paths return null or fail when they read the descriptor's members.
        /// </summary>
        protected internal static ColumnTypeResolver SharedInstance;

        /// <summary>
        /// Two exclusive modes are chosen by d: with a connection it reads the numeric settings and
        /// returns early, and with null it only builds the default descriptors. A setting read
        /// through ReadIntProperty becomes -1 when parsing throws, and the limit checks treat -1 as
        /// unset. On the null path the int settings keep their field default of zero rather than
        /// -1.
        /// </summary>
        protected internal ColumnTypeResolver(DevOpsConnection d)
        {
            int n;
            if (d != null) {
                MaxColumnSize = ReadIntProperty(d, "MaximumColumnSize");
                DefaultColumnSize = ReadIntProperty(d, "defaultcolumnsize");
                // Keeps the default no larger than the cap unless the cap is unset.
                // MaximumColumnSize 1000 with defaultcolumnsize 4000 leaves DefaultColumnSize at
                // 1000, while a default of -1 stays -1 because it is below any cap.
                if (MaxColumnSize != -1 && MaxColumnSize < DefaultColumnSize) {
                    DefaultColumnSize = MaxColumnSize;
                }
                DefaultDecimalPrecision = ReadIntProperty(d, "defaultdecimalprecision");
                DefaultDecimalScale = ReadIntProperty(d, "defaultdecimalscale");
                DefaultTimestampScale = ReadIntProperty(d, "defaulttimestampscale");
                BooleanColumnSize = ReadIntProperty(d, "booleancolumnsize");
                DateTimeColumnSize = ReadIntProperty(d, "datetimecolumnsize");
                DateColumnSize = ReadIntProperty(d, "datecolumnsize");
                TimeColumnSize = ReadIntProperty(d, "timecolumnsize");
                // maxprecision is the only setting read with a fallback other than -1; it passes
                // 28 as that fallback.
                MaxPrecision = ReadIntPropertyOrDefault(d, "maxprecision", 28);
                // The connection's DbOptions.MaxKeyColumnSize option, with 255 as that call's
                // default, replaces the property only when the reading gives -1. Any other
                // reading, including zero, is kept.
                if ((MaxKeyColumnSize = ReadIntProperty(d, "MaxKeyColumnSize")) == -1) {
                    MaxKeyColumnSize = d.GetIntOption(DbOptions.MaxKeyColumnSize, 255);
                }
                DefaultDecimalDisplaySize = ReadIntProperty(d, "defaultdecimaldisplaysize");
                {
                    // Each entry of ignoretypes, as split by StringUtil.yZ on ',', is tested with
                    // StringUtil.yr against UUID and uniqueidentifier. The loop stops at the first
                    // match, which switches type code 9 to a fixed replacement in ResolveDataType.
                    // When StringUtil.QL holds for the string, the list is skipped and the flag
                    // stays false.
                    string s = d.GetConnectionProperty("ignoretypes");
                    if (!StringUtil.QL(s)) {
                        string[] array = StringUtil.yZ(s, ',');
                        for (n = 0; n < array.Length; n++) {
                            if (StringUtil.yr(array[n], "UUID") || StringUtil.yr(array[n], "uniqueidentifier")) {
                                ignoreUuidType = true;
                                break;
                            }
                        }
                    }
                }
                // Returning here means a connection-built instance starts with every cached
                // descriptor null. The resolve methods fill each slot on the first explicit
                // request for that code.
                return;
            }
            // These are the defaults SharedInstance hands out. Each size equals
            // DefaultColumnSizeFor for the same code (2 gives 1, 6 gives 8, 16 gives 2000).
            // Precision and scale come from the subclass overrides, except where 0 is written
            // directly, as for code 5's precision and scale.
            cachedType2 = new ResultDataType(2, 1, DefaultPrecision(2), 0);
            this.cachedType10 = new ResultDataType(10, 2, DefaultPrecision(10), 0);
            cachedType11 = new ResultDataType(11, 4, DefaultPrecision(11), 0);
            this.cachedType12 = new ResultDataType(12, 8, DefaultPrecision(12), 0);
            this.cachedType15 = new ResultDataType(15, 4, DefaultPrecision(15), 0);
            cachedType8 = new ResultDataType(8, 8, DefaultPrecision(8), 0);
            // Code 7 is the only pre-built descriptor with both a precision and a scale from the
            // overrides. The decimal branches compare these against DefaultDecimalPrecision and
            // DefaultDecimalScale.
            cachedType7 = new ResultDataType(7, 17, DefaultPrecision(7), DefaultScale(7));
            cachedType3 = new ResultDataType(3, 1, DefaultPrecision(3), 0);
            cachedType17 = new ResultDataType(17, 5, 0, DefaultScale(17));
            cachedType5 = new ResultDataType(5, 3, 0, 0);
            cachedType6 = new ResultDataType(6, 8, 0, DefaultScale(6));
            // Code 16 has two descriptors: a general one at 2000 and a key one at 255. The code 16
            // branches pick the key one when t is true and lower it further by MaxKeyColumnSize.
            cachedType16 = new ResultDataType(16, 2000, 0, 0);
            cachedKeyType16 = new ResultDataType(16, 255, 0, 0);
            // Code 1 gets 2000, the same value DefaultColumnSizeFor returns through its default
            // branch.
            this.cachedType1 = new ResultDataType(1, 2000, 0, 0);
        }

        public abstract int ResolveTypeSpec(int p0, int p1, bool p2);

        /// <summary>
        /// Reuse slot for code 2, matched on column size and precision. Once it is set, a request
        /// with other values gets a new object and the slot keeps its first value.
        /// </summary>
        private ResultDataType cachedType2;

        /// <summary>
        /// Same reuse rule for code 10, matched on size and precision.
        /// </summary>
        private ResultDataType cachedType10;

        /// <summary>
        /// Code 11 slot, matched on size and precision.
        /// </summary>
        private ResultDataType cachedType11;

        /// <summary>
        /// Code 12 slot, matched on size and precision.
        /// </summary>
        private ResultDataType cachedType12;

        /// <summary>
        /// Code 15 slot, compared only after precision has been capped at MaxPrecision.
        /// </summary>
        private ResultDataType cachedType15;

        /// <summary>
        /// Code 8 slot, which like code 15 is compared after the MaxPrecision cap.
        /// </summary>
        private ResultDataType cachedType8;

        /// <summary>
        /// Code 7 slot, the only one matched on size, precision and scale together.
        /// </summary>
        private ResultDataType cachedType7;

        /// <summary>
        /// Code 3 slot, matched on size and precision.
        /// </summary>
        private ResultDataType cachedType3;

        /// <summary>
        /// Code 17 slot, matched on size and scale; the descriptors stored here always carry
        /// precision 0.
        /// </summary>
        private ResultDataType cachedType17;

        /// <summary>
        /// Code 5 slot, matched on size and scale with precision 0.
        /// </summary>
        private ResultDataType cachedType5;

        /// <summary>
        /// Code 6 slot, matched on size and scale with precision 0.
        /// </summary>
        private ResultDataType cachedType6;

        /// <summary>
        /// Code 16 slot for requests with t false, matched on size after the MaxColumnSize cap.
        /// </summary>
        private ResultDataType cachedType16;

        /// <summary>
        /// Code 16 slot for requests with t true, holding a size already lowered by MaxColumnSize
        /// and MaxKeyColumnSize.
        /// </summary>
        private ResultDataType cachedKeyType16;

        /// <summary>
        /// Code 1 slot, matched on size only.
        /// </summary>
        private ResultDataType cachedType1;

        /// <summary>
        /// Size used for code 16 when the caller gives none; -1 means the shared descriptors are
        /// used instead. The constructor lowers it to MaxColumnSize when that is set and smaller.
        /// </summary>
        protected internal int DefaultColumnSize;

        protected internal int BooleanColumnSize;

        protected internal int DateTimeColumnSize;

        protected internal int DateColumnSize;

        protected internal int TimeColumnSize;

        /// <summary>
        /// Applied only when code 7 arrives with size, precision and scale all unspecified; -1
        /// leaves the shared precision in place.
        /// </summary>
        protected internal int DefaultDecimalPrecision;

        /// <summary>
        /// Counterpart of DefaultDecimalPrecision for the scale of a fully unspecified code 7
        /// request.
        /// </summary>
        protected internal int DefaultDecimalScale;

        /// <summary>
        /// For code 6 with size and scale unspecified, a value above -1 replaces the shared scale;
        /// otherwise the shared descriptor is returned as is.
        /// </summary>
        protected internal int DefaultTimestampScale;

        /// <summary>
        /// Upper bound on code 16 sizes when t is true. On the connection path the constructor
        /// replaces a -1 reading with the connection option.
        /// </summary>
        protected internal int MaxKeyColumnSize;

        /// <summary>
        /// Cap on code 16 sizes; -1 means no cap.
        /// </summary>
        protected internal int MaxColumnSize;

        /// <summary>
        /// Caps precision for codes 15, 8 and 7, and through GetPrecisionLimit also the scale of
        /// code 7; -1 means no cap.
        /// </summary>
        protected internal int MaxPrecision;

        protected internal int DefaultDecimalDisplaySize;

        /// <summary>
        /// Set by the constructor from ignoretypes. When true, code 9 in ResolveDataType resolves
        /// to a code 16 descriptor of size 32 whatever values were passed.
        /// </summary>
        private bool ignoreUuidType = false;
        
        /// <summary>
        /// Strict entry point for boxed values. Each of f, i and n goes through ParseSizeValue and
        /// the results go to ResolveDataType, so values missing for codes that require them raise
        /// the provider errors rather than being defaulted. For example, f = 10, i = null, n =
        /// (short)2 reach it as 10, -1, 2.
        /// </summary>
        public ResultDataType ConvertAndResolve(int d, object f, object i, object n, bool t)
        {
            int u = ParseSizeValue(f);
            int v = ParseSizeValue(i);
            int x = ParseSizeValue(n);
            return ResolveDataType(d, u, v, x, t);
        }

        /// <summary>
        /// Maps type code d with column size f, precision i and scale n, each -1 when unspecified,
        /// to a descriptor. When everything relevant is unspecified, a code returns the
        /// SharedInstance default, which this instance's settings sometimes adjust. Otherwise the
        /// needed values are enforced by the Require helpers, remaining gaps come from
        /// DefaultColumnSizeFor or the overrides, limits apply, and the matching slot is reused
        /// when equal. Code 9 and unlisted codes always get a new descriptor, and t matters only
        /// for code 16.
        /// </summary>
        public ResultDataType ResolveDataType(int d, int f, int i, int n, bool t)
        {
            ResultDataType u, v;
            switch (d)
            {
                // Codes 2, 10, 11 and 12 share one shape and are never capped by MaxPrecision.
                // Both missing returns the shared default. Otherwise precision is mandatory, a
                // missing size becomes the code default and scale is 0, so f = -1, i = 5 gives (2,
                // 1, 5, 0).
                case 2:
                    if (f == -1 && i == -1)
                    {
                        v = SharedInstance.cachedType2;
                    }
                    else
                    {
                        // i can be -1 here only when a size alone was given, and that request is
                        // rejected.
                        RequirePrecision(i, d);
                        if (f == -1)
                        {
                            f = DefaultColumnSizeFor(d);
                        }
                        // The first explicit request seeds the slot, so the comparison that
                        // follows always matches on that first call.
                        if (cachedType2 == null)
                        {
                            cachedType2 = new ResultDataType(d, f, i, 0);
                        }
                        if (cachedType2.ColumnSize == f && cachedType2.Precision == i)
                        {
                            v = cachedType2;
                        }
                        else
                        {
                            v = new ResultDataType(d, f, i, 0);
                        }
                    }
                    break;
                case 10:
                    if (f == -1 && i == -1)
                    {
                        v = SharedInstance.cachedType10;
                    }
                    else
                    {
                        RequirePrecision(i, d);
                        if (f == -1)
                        {
                            f = DefaultColumnSizeFor(d);
                        }
                        if (this.cachedType10 == null)
                        {
                            this.cachedType10 = new ResultDataType(d, f, i, 0);
                        }
                        if (this.cachedType10.ColumnSize == f && this.cachedType10.Precision == i)
                        {
                            v = this.cachedType10;
                        }
                        else
                        {
                            v = new ResultDataType(d, f, i, 0);
                        }
                    }
                    break;
                case 11:
                    if (f == -1 && i == -1)
                    {
                        v = SharedInstance.cachedType11;
                    }
                    else
                    {
                        RequirePrecision(i, d);
                        if (f == -1)
                        {
                            f = DefaultColumnSizeFor(d);
                        }
                        if (cachedType11 == null)
                        {
                            cachedType11 = new ResultDataType(d, f, i, 0);
                        }
                        if (cachedType11.ColumnSize == f && cachedType11.Precision == i)
                        {
                            v = cachedType11;
                        }
                        else
                        {
                            v = new ResultDataType(d, f, i, 0);
                        }
                    }
                    break;
                case 12:
                    if (f == -1 && i == -1)
                    {
                        v = SharedInstance.cachedType12;
                    }
                    else
                    {
                        RequirePrecision(i, d);
                        if (f == -1)
                        {
                            f = DefaultColumnSizeFor(d);
                        }
                        if (this.cachedType12 == null)
                        {
                            this.cachedType12 = new ResultDataType(d, f, i, 0);
                        }
                        if (this.cachedType12.ColumnSize == f && this.cachedType12.Precision == i)
                        {
                            v = this.cachedType12;
                        }
                        else
                        {
                            v = new ResultDataType(d, f, i, 0);
                        }
                    }
                    break;
                // Codes 15 and 8 start from the shared default when size and precision are
                // missing. If its precision exceeds MaxPrecision, the shared size is kept, the
                // precision is lowered, and control falls through to the capped path. With a
                // shared precision of 38 and MaxPrecision 28 the result is (15, 4, 28, 0).
                case 15:
                    if (f == -1 && i == -1)
                    {
                        u = SharedInstance.cachedType15;
                        if (MaxPrecision != -1 && u.Precision > MaxPrecision)
                        {
                            f = u.ColumnSize;
                            i = MaxPrecision;
                        }
                        else
                        {
                            // The shared default is already within the cap, or no cap is set, so
                            // it is returned without touching the slot.
                            v = u;
                            break;
                        }
                    }
                    // Past the shortcut, -1 precision can only mean a size was given alone, which
                    // throws.
                    RequirePrecision(i, d);
                    if (f == -1)
                    {
                        f = DefaultColumnSizeFor(d);
                    }
                    // Explicit precisions are capped as well: i = 40 with MaxPrecision 28 becomes
                    // 28 before the slot comparison, so capped requests can share the slot.
                    if (MaxPrecision != -1 && i > MaxPrecision)
                    {
                        i = MaxPrecision;
                    }
                    if (this.cachedType15 == null)
                    {
                        this.cachedType15 = new ResultDataType(d, f, i, 0);
                    }
                    if (this.cachedType15.ColumnSize == f && this.cachedType15.Precision == i)
                    {
                        v = this.cachedType15;
                    }
                    else
                    {
                        v = new ResultDataType(d, f, i, 0);
                    }
                    break;
                // Same flow as code 15, with its own slot.
                case 8:
                    if (f == -1 && i == -1)
                    {
                        u = SharedInstance.cachedType8;
                        if (MaxPrecision != -1 && u.Precision > MaxPrecision)
                        {
                            f = u.ColumnSize;
                            i = MaxPrecision;
                        }
                        else
                        {
                            v = u;
                            break;
                        }
                    }
                    RequirePrecision(i, d);
                    if (f == -1)
                    {
                        f = DefaultColumnSizeFor(d);
                    }
                    if (MaxPrecision != -1 && i > MaxPrecision)
                    {
                        i = MaxPrecision;
                    }
                    if (cachedType8 == null)
                    {
                        cachedType8 = new ResultDataType(d, f, i, 0);
                    }
                    if (cachedType8.ColumnSize == f && cachedType8.Precision == i)
                    {
                        v = cachedType8;
                    }
                    else
                    {
                        v = new ResultDataType(d, f, i, 0);
                    }
                    break;
                // With nothing specified, the shared decimal default is checked against the
                // connection settings. A DefaultDecimalPrecision or DefaultDecimalScale that
                // differs from the shared value replaces it. A shared precision above MaxPrecision
                // forces MaxPrecision, overriding DefaultDecimalPrecision. Only when none of these
                // apply is the shared descriptor returned unchanged.
                case 7:
                    if (f == -1 && i == -1 && n == -1)
                    {
                        u = SharedInstance.cachedType7;
                        if (DefaultDecimalPrecision > -1 && u.Precision != DefaultDecimalPrecision)
                        {
                            i = DefaultDecimalPrecision;
                        }
                        if (DefaultDecimalScale > -1 && u.Scale != DefaultDecimalScale)
                        {
                            n = DefaultDecimalScale;
                        }
                        if (MaxPrecision != -1 && u.Precision > MaxPrecision)
                        {
                            i = MaxPrecision;
                        }
                        if (f == -1 && i == -1 && n == -1)
                        {
                            v = u;
                            break;
                        }
                        // Values still at -1 are filled from the code 7 defaults so the strict
                        // check below passes. DefaultDecimalScale 4 alone, against a shared scale
                        // of 2, yields size 17, precision DefaultPrecision(7) and scale 4.
                        if (f == -1)
                        {
                            f = DefaultColumnSizeFor(7);
                        }
                        if (i == -1)
                        {
                            i = DefaultPrecision(7);
                        }
                        if (n == -1)
                        {
                            n = DefaultScale(7);
                        }
                    }
                    // When the caller gave any of the three values, both precision and scale must
                    // be present: f = 20, i = 10, n = -1 throws the scale error.
                    RequirePrecisionAndScale(i, n, d);
                    if (f == -1)
                    {
                        f = DefaultColumnSizeFor(d);
                    }
                    if (MaxPrecision != -1 && i > MaxPrecision)
                    {
                        i = MaxPrecision;
                    }
                    // Scale is capped by GetPrecisionLimit(7), which is MaxPrecision, so n = 30
                    // with MaxPrecision 28 becomes 28.
                    if (this.GetPrecisionLimit(d) != -1 && n > this.GetPrecisionLimit(d))
                    {
                        n = this.GetPrecisionLimit(d);
                    }
                    if (cachedType7 == null)
                    {
                        cachedType7 = new ResultDataType(d, f, i, n);
                    }
                    if (cachedType7.ColumnSize == f && cachedType7.Precision == i && cachedType7.Scale == n)
                    {
                        v = cachedType7;
                    }
                    else
                    {
                        v = new ResultDataType(d, f, i, n);
                    }
                    break;
                // Once anything is given, size rather than precision is mandatory here, and a
                // missing precision comes from DefaultPrecision. f = -1 with i = 3 throws the
                // columnsize error.
                case 3:
                    if (f == -1 && i == -1)
                    {
                        v = SharedInstance.cachedType3;
                    }
                    else
                    {
                        RequireColumnSize(f, d);
                        if (i == -1)
                        {
                            i = DefaultPrecision(d);
                        }
                        if (cachedType3 == null)
                        {
                            cachedType3 = new ResultDataType(d, f, i, 0);
                        }
                        if (cachedType3.ColumnSize == f && cachedType3.Precision == i)
                        {
                            v = cachedType3;
                        }
                        else
                        {
                            v = new ResultDataType(d, f, i, 0);
                        }
                    }
                    break;
                // Codes 17 and 5 look only at size and scale, ignore i, and always produce
                // precision 0. Code 17 requires the scale and defaults the size to 5, while code 5
                // requires the size and defaults the scale.
                case 17:
                    if (f == -1 && n == -1)
                    {
                        v = SharedInstance.cachedType17;
                    }
                    else
                    {
                        RequireScale(n, d);
                        if (f == -1)
                        {
                            f = DefaultColumnSizeFor(d);
                        }
                        if (cachedType17 == null)
                        {
                            cachedType17 = new ResultDataType(d, f, 0, n);
                        }
                        if (cachedType17.ColumnSize == f && cachedType17.Scale == n)
                        {
                            v = cachedType17;
                        }
                        else
                        {
                            v = new ResultDataType(d, f, 0, n);
                        }
                    }
                    break;
                case 5:
                    if (f == -1 && n == -1)
                    {
                        v = SharedInstance.cachedType5;
                    }
                    else
                    {
                        RequireColumnSize(f, d);
                        if (n == -1)
                        {
                            n = DefaultScale(d);
                        }
                        if (cachedType5 == null)
                        {
                            cachedType5 = new ResultDataType(d, f, 0, n);
                        }
                        if (cachedType5.ColumnSize == f && cachedType5.Scale == n)
                        {
                            v = cachedType5;
                        }
                        else
                        {
                            v = new ResultDataType(d, f, 0, n);
                        }
                    }
                    break;
                // With size and scale both missing, a configured DefaultTimestampScale turns the
                // shared descriptor into (6, shared size, 0, DefaultTimestampScale) through the
                // normal path; without it the shared descriptor is returned. Otherwise scale is
                // required and a missing size defaults to 8.
                case 6:
                    if (f == -1 && n == -1)
                    {
                        u = SharedInstance.cachedType6;
                        if (DefaultTimestampScale > -1)
                        {
                            f = u.ColumnSize;
                            n = DefaultTimestampScale;
                        }
                        else
                        {
                            v = SharedInstance.cachedType6;
                            break;
                        }
                    }
                    RequireScale(n, d);
                    if (f == -1)
                    {
                        f = DefaultColumnSizeFor(d);
                    }
                    if (cachedType6 == null)
                    {
                        cachedType6 = new ResultDataType(d, f, 0, n);
                    }
                    if (cachedType6.ColumnSize == f && cachedType6.Scale == n)
                    {
                        v = cachedType6;
                    }
                    else
                    {
                        v = new ResultDataType(d, f, 0, n);
                    }
                    break;
                // When no size is given and DefaultColumnSize is set, that size is capped by
                // MaxColumnSize and, for t, by MaxKeyColumnSize. The shared key descriptor is
                // reused when the key cap equals its size, and these results are never stored in a
                // slot. With DefaultColumnSize 4000, MaxColumnSize -1, t true and MaxKeyColumnSize
                // 255, the shared 255 descriptor comes back.
                case 16:
                    if (f == -1)
                    {
                        if (DefaultColumnSize != -1)
                        {
                            f = DefaultColumnSize;
                            if (MaxColumnSize != -1 && f > MaxColumnSize)
                            {
                                f = MaxColumnSize;
                            }
                            if (t)
                            {
                                if (f > MaxKeyColumnSize)
                                {
                                    if (SharedInstance.cachedKeyType16.ColumnSize == MaxKeyColumnSize)
                                    {
                                        v = SharedInstance.cachedKeyType16;
                                    }
                                    else
                                    {
                                        v = new ResultDataType(d, MaxKeyColumnSize, 0, 0);
                                    }
                                }
                                else
                                {
                                    v = new ResultDataType(d, f, 0, 0);
                                }
                            }
                            else
                            {
                                v = new ResultDataType(d, f, 0, 0);
                            }
                        }
                        else
                        {
                            // Without DefaultColumnSize, a key column starts from the shared key
                            // size and is lowered by MaxKeyColumnSize, then by MaxColumnSize.
                            // MaxKeyColumnSize 100 gives a new (16, 100) descriptor, while an
                            // unchanged 255 returns the shared one.
                            if (t)
                            {
                                f = SharedInstance.cachedKeyType16.ColumnSize;
                                if (f > MaxKeyColumnSize)
                                {
                                    f = MaxKeyColumnSize;
                                }
                                if (MaxColumnSize != -1 && f > MaxColumnSize)
                                {
                                    f = MaxColumnSize;
                                }
                                if (f == SharedInstance.cachedKeyType16.ColumnSize)
                                {
                                    v = SharedInstance.cachedKeyType16;
                                }
                                else
                                {
                                    v = new ResultDataType(d, f, 0, 0);
                                }
                            }
                            else
                            {
                                // Non-key columns get the shared 2000 descriptor unless
                                // MaxColumnSize is set and smaller. In that case a new descriptor
                                // at MaxColumnSize is built on each call.
                                if (MaxColumnSize != -1 && SharedInstance.cachedType16.ColumnSize > MaxColumnSize)
                                {
                                    v = new ResultDataType(d, MaxColumnSize, 0, 0);
                                }
                                else
                                {
                                    v = SharedInstance.cachedType16;
                                }
                            }
                        }
                    }
                    else
                    {
                        RequireColumnSize(f, d);
                        // An explicit size is capped by MaxColumnSize first and, for t, by
                        // MaxKeyColumnSize, each kind using its own slot. f = 5000 with
                        // MaxColumnSize 4000 and MaxKeyColumnSize 255 gives 4000 without t and 255
                        // with t.
                        if (MaxColumnSize != -1 && MaxColumnSize < f)
                        {
                            f = MaxColumnSize;
                        }
                        if (t)
                        {
                            if (f > MaxKeyColumnSize)
                            {
                                f = MaxKeyColumnSize;
                            }
                            if (cachedKeyType16 == null)
                            {
                                cachedKeyType16 = new ResultDataType(d, f, 0, 0);
                            }
                            if (cachedKeyType16.ColumnSize == f)
                            {
                                v = cachedKeyType16;
                            }
                            else
                            {
                                v = new ResultDataType(d, f, 0, 0);
                            }
                        }
                        else
                        {
                            if (cachedType16 == null)
                            {
                                cachedType16 = new ResultDataType(d, f, 0, 0);
                            }
                            if (cachedType16.ColumnSize == f)
                            {
                                v = cachedType16;
                            }
                            else
                            {
                                v = new ResultDataType(d, f, 0, 0);
                            }
                        }
                    }
                    break;
                // Code 1 looks only at size. -1 returns the shared 2000 descriptor, and an
                // explicit size is used as given with no MaxColumnSize cap.
                case 1:
                    if (f == -1)
                    {
                        v = SharedInstance.cachedType1;
                    }
                    else
                    {
                        RequireColumnSize(f, d);
                        if (this.cachedType1 == null)
                        {
                            this.cachedType1 = new ResultDataType(d, f, 0, 0);
                        }
                        if (this.cachedType1.ColumnSize == f)
                        {
                            v = this.cachedType1;
                        }
                        else
                        {
                            v = new ResultDataType(d, f, 0, 0);
                        }
                    }
                    break;
                // Code 9 never uses a slot. With ignoreUuidType set it returns a code 16
                // descriptor of size 32 whatever values were passed; otherwise each -1 is filled
                // from the defaults and a new descriptor is built.
                case 9:
                    if (ignoreUuidType)
                    {
                        v = new ResultDataType(16, 32, 0, 0);
                    }
                    else
                    {
                        if (f == -1)
                        {
                            f = DefaultColumnSizeFor(d);
                        }
                        if (i == -1)
                        {
                            i = DefaultPrecision(d);
                        }
                        if (n == -1)
                        {
                            n = DefaultScale(d);
                        }
                        v = new ResultDataType(d, f, i, n);
                    }
                    break;
                // Unlisted codes skip validation and limits entirely. Every -1 is replaced through
                // DefaultColumnSizeFor and the precision and scale overrides; for code 21 that
                // gives size 17, for most others 2000.
                default:
                    if (f == -1)
                    {
                        f = DefaultColumnSizeFor(d);
                    }
                    if (i == -1)
                    {
                        i = DefaultPrecision(d);
                    }
                    if (n == -1)
                    {
                        n = DefaultScale(d);
                    }
                    v = new ResultDataType(d, f, i, n);
                    break;
            }
            // The result may be the same instance already returned to earlier callers or held as a
            // shared default.
            return v;
        }
        
        /// <summary>
        /// Lenient counterpart of ConvertAndResolve: the boxed values are parsed the same way, but
        /// no Require helper is called. Partially specified requests are therefore completed from
        /// DefaultColumnSizeFor, DefaultPrecision and DefaultScale instead of throwing. Shortcuts,
        /// caps and slots otherwise follow ResolveDataType, except that code 9 has no case here, so
        /// ignoretypes does not affect this method.
        /// </summary>
        public ResultDataType ResolveObjectDataType(int d, object f, object i, object n, bool t)
        {
            int u = ParseSizeValue(f);
            int v = ParseSizeValue(i);
            int x = ParseSizeValue(n);
            ResultDataType z, aa;
            switch (d)
            {
                case 2:
                    if (u == -1 && v == -1)
                    {
                        aa = SharedInstance.cachedType2;
                    }
                    else
                    {
                        // A missing precision is defaulted instead of rejected: f = 4 with i =
                        // null gives (2, 4, DefaultPrecision(2), 0).
                        if (v == -1)
                        {
                            v = DefaultPrecision(d);
                        }
                        if (u == -1)
                        {
                            u = DefaultColumnSizeFor(d);
                        }
                        if (cachedType2 == null)
                        {
                            cachedType2 = new ResultDataType(d, u, v, 0);
                        }
                        if (cachedType2.ColumnSize == u && cachedType2.Precision == v)
                        {
                            aa = cachedType2;
                        }
                        else
                        {
                            aa = new ResultDataType(d, u, v, 0);
                        }
                    }
                    break;
                case 10:
                    if (u == -1 && v == -1)
                    {
                        aa = SharedInstance.cachedType10;
                    }
                    else
                    {
                        if (v == -1)
                        {
                            v = DefaultPrecision(d);
                        }
                        if (u == -1)
                        {
                            u = DefaultColumnSizeFor(d);
                        }
                        if (this.cachedType10 == null)
                        {
                            this.cachedType10 = new ResultDataType(d, u, v, 0);
                        }
                        if (this.cachedType10.ColumnSize == u && this.cachedType10.Precision == v)
                        {
                            aa = this.cachedType10;
                        }
                        else
                        {
                            aa = new ResultDataType(d, u, v, 0);
                        }
                    }
                    break;
                case 11:
                    if (u == -1 && v == -1)
                    {
                        aa = SharedInstance.cachedType11;
                    }
                    else
                    {
                        if (v == -1)
                        {
                            v = DefaultPrecision(d);
                        }
                        if (u == -1)
                        {
                            u = DefaultColumnSizeFor(d);
                        }
                        if (cachedType11 == null)
                        {
                            cachedType11 = new ResultDataType(d, u, v, 0);
                        }
                        if (cachedType11.ColumnSize == u && cachedType11.Precision == v)
                        {
                            aa = cachedType11;
                        }
                        else
                        {
                            aa = new ResultDataType(d, u, v, 0);
                        }
                    }
                    break;
                case 12:
                    if (u == -1 && v == -1)
                    {
                        aa = SharedInstance.cachedType12;
                    }
                    else
                    {
                        if (v == -1)
                        {
                            v = DefaultPrecision(d);
                        }
                        if (u == -1)
                        {
                            u = DefaultColumnSizeFor(d);
                        }
                        if (this.cachedType12 == null)
                        {
                            this.cachedType12 = new ResultDataType(d, u, v, 0);
                        }
                        if (this.cachedType12.ColumnSize == u && this.cachedType12.Precision == v)
                        {
                            aa = this.cachedType12;
                        }
                        else
                        {
                            aa = new ResultDataType(d, u, v, 0);
                        }
                    }
                    break;
                case 15:
                    if (u == -1 && v == -1)
                    {
                        z = SharedInstance.cachedType15;
                        if (MaxPrecision != -1 && z.Precision > MaxPrecision)
                        {
                            u = z.ColumnSize;
                            v = MaxPrecision;
                        }
                        else
                        {
                            aa = z;
                            break;
                        }
                    }
                    // Gaps are filled before the MaxPrecision cap, so a default precision above
                    // the cap is lowered too.
                    if (v == -1)
                    {
                        v = DefaultPrecision(d);
                    }
                    if (u == -1)
                    {
                        u = DefaultColumnSizeFor(d);
                    }
                    if (MaxPrecision != -1 && v > MaxPrecision)
                    {
                        v = MaxPrecision;
                    }
                    if (this.cachedType15 == null)
                    {
                        this.cachedType15 = new ResultDataType(d, u, v, 0);
                    }
                    if (this.cachedType15.ColumnSize == u && this.cachedType15.Precision == v)
                    {
                        aa = this.cachedType15;
                    }
                    else
                    {
                        aa = new ResultDataType(d, u, v, 0);
                    }
                    break;
                case 8:
                    if (u == -1 && v == -1)
                    {
                        z = SharedInstance.cachedType8;
                        if (MaxPrecision != -1 && z.Precision > MaxPrecision)
                        {
                            u = z.ColumnSize;
                            v = MaxPrecision;
                        }
                        else
                        {
                            aa = z;
                            break;
                        }
                    }
                    if (v == -1)
                    {
                        v = DefaultPrecision(d);
                    }
                    if (u == -1)
                    {
                        u = DefaultColumnSizeFor(d);
                    }
                    if (MaxPrecision != -1 && v > MaxPrecision)
                    {
                        v = MaxPrecision;
                    }
                    if (cachedType8 == null)
                    {
                        cachedType8 = new ResultDataType(d, u, v, 0);
                    }
                    if (cachedType8.ColumnSize == u && cachedType8.Precision == v)
                    {
                        aa = cachedType8;
                    }
                    else
                    {
                        aa = new ResultDataType(d, u, v, 0);
                    }
                    break;
                case 7:
                    if (u == -1 && v == -1 && x == -1)
                    {
                        z = SharedInstance.cachedType7;
                        if (DefaultDecimalPrecision > -1 && z.Precision != DefaultDecimalPrecision)
                        {
                            v = DefaultDecimalPrecision;
                        }
                        if (DefaultDecimalScale > -1 && z.Scale != DefaultDecimalScale)
                        {
                            x = DefaultDecimalScale;
                        }
                        if (MaxPrecision != -1 && z.Precision > MaxPrecision)
                        {
                            v = MaxPrecision;
                        }
                        if (u == -1 && v == -1 && x == -1)
                        {
                            aa = z;
                            break;
                        }
                    }
                    // Each gap is filled on its own, so a caller giving only a scale still gets
                    // size 17 and DefaultPrecision(7), capped as in ResolveDataType.
                    if (v == -1)
                    {
                        v = DefaultPrecision(d);
                    }
                    if (x == -1)
                    {
                        x = DefaultScale(d);
                    }
                    if (u == -1)
                    {
                        u = DefaultColumnSizeFor(d);
                    }
                    if (MaxPrecision != -1 && v > MaxPrecision)
                    {
                        v = MaxPrecision;
                    }
                    if (this.GetPrecisionLimit(d) != -1 && x > this.GetPrecisionLimit(d))
                    {
                        x = this.GetPrecisionLimit(d);
                    }
                    if (cachedType7 == null)
                    {
                        cachedType7 = new ResultDataType(d, u, v, x);
                    }
                    if (cachedType7.ColumnSize == u && cachedType7.Precision == v && cachedType7.Scale == x)
                    {
                        aa = cachedType7;
                    }
                    else
                    {
                        aa = new ResultDataType(d, u, v, x);
                    }
                    break;
                case 3:
                    if (u == -1 && v == -1)
                    {
                        aa = SharedInstance.cachedType3;
                    }
                    else
                    {
                        // Size may be missing here and falls back to 1, where the strict method
                        // would throw.
                        if (u == -1)
                        {
                            u = DefaultColumnSizeFor(d);
                        }
                        if (v == -1)
                        {
                            v = DefaultPrecision(d);
                        }
                        if (cachedType3 == null)
                        {
                            cachedType3 = new ResultDataType(d, u, v, 0);
                        }
                        if (cachedType3.ColumnSize == u && cachedType3.Precision == v)
                        {
                            aa = cachedType3;
                        }
                        else
                        {
                            aa = new ResultDataType(d, u, v, 0);
                        }
                    }
                    break;
                case 17:
                    if (u == -1 && x == -1)
                    {
                        aa = SharedInstance.cachedType17;
                    }
                    else
                    {
                        // Scale comes from DefaultScale(17) rather than being required.
                        if (x == -1)
                        {
                            x = DefaultScale(d);
                        }
                        if (u == -1)
                        {
                            u = DefaultColumnSizeFor(d);
                        }
                        if (cachedType17 == null)
                        {
                            cachedType17 = new ResultDataType(d, u, 0, x);
                        }
                        if (cachedType17.ColumnSize == u && cachedType17.Scale == x)
                        {
                            aa = cachedType17;
                        }
                        else
                        {
                            aa = new ResultDataType(d, u, 0, x);
                        }
                    }
                    break;
                case 5:
                    if (u == -1 && x == -1)
                    {
                        aa = SharedInstance.cachedType5;
                    }
                    else
                    {
                        // A code 5 size defaults to 3 instead of throwing.
                        if (u == -1)
                        {
                            u = DefaultColumnSizeFor(d);
                        }
                        if (x == -1)
                        {
                            x = DefaultScale(d);
                        }
                        if (cachedType5 == null)
                        {
                            cachedType5 = new ResultDataType(d, u, 0, x);
                        }
                        if (cachedType5.ColumnSize == u && cachedType5.Scale == x)
                        {
                            aa = cachedType5;
                        }
                        else
                        {
                            aa = new ResultDataType(d, u, 0, x);
                        }
                    }
                    break;
                case 6:
                    if (u == -1 && x == -1)
                    {
                        z = SharedInstance.cachedType6;
                        if (DefaultTimestampScale > -1)
                        {
                            u = z.ColumnSize;
                            x = DefaultTimestampScale;
                        }
                        else
                        {
                            aa = SharedInstance.cachedType6;
                            break;
                        }
                    }
                    // A missing scale comes from DefaultScale(6), so f = 12 alone gives (6, 12, 0,
                    // DefaultScale(6)).
                    if (x == -1)
                    {
                        x = DefaultScale(d);
                    }
                    if (u == -1)
                    {
                        u = DefaultColumnSizeFor(d);
                    }
                    if (cachedType6 == null)
                    {
                        cachedType6 = new ResultDataType(d, u, 0, x);
                    }
                    if (cachedType6.ColumnSize == u && cachedType6.Scale == x)
                    {
                        aa = cachedType6;
                    }
                    else
                    {
                        aa = new ResultDataType(d, u, 0, x);
                    }
                    break;
                // Same rules as the strict code 16 branch, including reuse of the shared key
                // descriptor and separate key and non-key slots.
                case 16:
                    if (u == -1)
                    {
                        if (DefaultColumnSize != -1)
                        {
                            u = DefaultColumnSize;
                            if (MaxColumnSize != -1 && u > MaxColumnSize)
                            {
                                u = MaxColumnSize;
                            }
                            if (t)
                            {
                                if (u > MaxKeyColumnSize)
                                {
                                    if (SharedInstance.cachedKeyType16.ColumnSize == MaxKeyColumnSize)
                                    {
                                        aa = SharedInstance.cachedKeyType16;
                                    }
                                    else
                                    {
                                        aa = new ResultDataType(d, MaxKeyColumnSize, 0, 0);
                                    }
                                }
                                else
                                {
                                    aa = new ResultDataType(d, u, 0, 0);
                                }
                            }
                            else
                            {
                                aa = new ResultDataType(d, u, 0, 0);
                            }
                        }
                        else
                        {
                            if (t)
                            {
                                u = SharedInstance.cachedKeyType16.ColumnSize;
                                if (u > MaxKeyColumnSize)
                                {
                                    u = MaxKeyColumnSize;
                                }
                                if (MaxColumnSize != -1 && u > MaxColumnSize)
                                {
                                    u = MaxColumnSize;
                                }
                                if (u == SharedInstance.cachedKeyType16.ColumnSize)
                                {
                                    aa = SharedInstance.cachedKeyType16;
                                }
                                else
                                {
                                    aa = new ResultDataType(d, u, 0, 0);
                                }
                            }
                            else
                            {
                                if (MaxColumnSize != -1 && SharedInstance.cachedType16.ColumnSize > MaxColumnSize)
                                {
                                    aa = new ResultDataType(d, MaxColumnSize, 0, 0);
                                }
                                else
                                {
                                    aa = SharedInstance.cachedType16;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (u == -1)
                        {
                            u = DefaultColumnSizeFor(d);
                        }
                        if (MaxColumnSize != -1 && MaxColumnSize < u)
                        {
                            u = MaxColumnSize;
                        }
                        if (t)
                        {
                            if (u > MaxKeyColumnSize)
                            {
                                u = MaxKeyColumnSize;
                            }
                            if (cachedKeyType16 == null)
                            {
                                cachedKeyType16 = new ResultDataType(d, u, 0, 0);
                            }
                            if (cachedKeyType16.ColumnSize == u)
                            {
                                aa = cachedKeyType16;
                            }
                            else
                            {
                                aa = new ResultDataType(d, u, 0, 0);
                            }
                        }
                        else
                        {
                            if (cachedType16 == null)
                            {
                                cachedType16 = new ResultDataType(d, u, 0, 0);
                            }
                            if (cachedType16.ColumnSize == u)
                            {
                                aa = cachedType16;
                            }
                            else
                            {
                                aa = new ResultDataType(d, u, 0, 0);
                            }
                        }
                    }
                    break;
                // Behaves as in the strict method: -1 returns the shared descriptor, and explicit
                // sizes are not capped.
                case 1:
                    if (u == -1)
                    {
                        aa = SharedInstance.cachedType1;
                    }
                    else
                    {
                        if (u == -1)
                        {
                            u = DefaultColumnSizeFor(d);
                        }
                        if (this.cachedType1 == null)
                        {
                            this.cachedType1 = new ResultDataType(d, u, 0, 0);
                        }
                        if (this.cachedType1.ColumnSize == u)
                        {
                            aa = this.cachedType1;
                        }
                        else
                        {
                            aa = new ResultDataType(d, u, 0, 0);
                        }
                    }
                    break;
                // Code 9 also lands here, so it keeps its own code and never switches to the size
                // 32 replacement.
                default:
                    if (u == -1)
                    {
                        u = DefaultColumnSizeFor(d);
                    }
                    if (v == -1)
                    {
                        v = DefaultPrecision(d);
                    }
                    if (x == -1)
                    {
                        x = DefaultScale(d);
                    }
                    aa = new ResultDataType(d, u, v, x);
                    break;
            }
            return aa;
        }
        
        /// <summary>
        /// Gives the scale limit used by the code 7 branches. For code 7 it returns MaxPrecision,
        /// where -1 disables the cap; for any other code it returns the subclass DefaultPrecision.
        /// </summary>
        public int GetPrecisionLimit(int d)
        {
            int f;
            switch (d)
            {
                case 7:
                    f = MaxPrecision;
                    break;
                default:
                    f = DefaultPrecision(d);
                    break;
            }
            return f;
        }
        
        /// <summary>
        /// Fixed fallback sizes by code, equal to those of the pre-built descriptors. Code 21
        /// shares 17 with code 7, and code 16 and every unlisted code get 2000. No connection
        /// setting is consulted, so MaxColumnSize does not bound these values unless the caller
        /// applies it.
        /// </summary>
        protected internal int DefaultColumnSizeFor(int d)
        {
            int f;
            switch (d)
            {
                case 2:
                    f = 1;
                    break;
                case 10:
                    f = 2;
                    break;
                case 11:
                    f = 4;
                    break;
                case 12:
                    f = 8;
                    break;
                case 15:
                    f = 4;
                    break;
                case 8:
                    f = 8;
                    break;
                case 7:
                case 21:
                    f = 17;
                    break;
                case 3:
                    f = 1;
                    break;
                case 5:
                    f = 3;
                    break;
                case 17:
                    f = 5;
                    break;
                case 6:
                    f = 8;
                    break;
                case 16:
                    f = 2000;
                    break;
                default:
                    f = 2000;
                    break;
            }
            return f;
        }
        
        /// <summary>
        /// Supplied per subclass; it is called from the base constructor and whenever a precision
        /// is missing.
        /// </summary>
        protected internal abstract int DefaultPrecision(int p0);
        
        /// <summary>
        /// Supplied per subclass; it is called from the base constructor and whenever a scale is
        /// missing.
        /// </summary>
        protected internal abstract int DefaultScale(int p0);

        /// <summary>
        /// Converts a boxed size, precision or scale to int, mapping null to -1. Type tests match
        /// the exact boxed type, so a boxed long or decimal reaches the final branch and throws
        /// even when its value is small. int, short and byte values are used as is, negatives
        /// included.
        /// </summary>
        private static int ParseSizeValue(object d)
        {
            int f, n;
            if (d == null)
            {
                n = -1;
            }
            else if (d is int)
            {
                n = (int)d;
            }
            else if (d is string)
            {
                // Strings go to StringUtil.P with -1 as its second argument. Any exception it
                // raises is handed, with the message text, to MessageFormatter.J and the result is
                // thrown.
                f = -1;
                try
                {
                    f = StringUtil.P((string)d, -1);
                }
                catch (Exception e)
                {
                    throw MessageFormatter.J("DataTypeDescriptor", "The input columnSize, precison or scale can't be convert to Integer value.", e);
                }
                n = f;
            }
            else if (d is short)
            {
                n = (short)d;
            }
            else if (d is byte)
            {
                n = (byte)d;
            }
            else
            {
                throw MessageFormatter.I("DataTypeDescriptor", "The input columnSize, precison or scale can't be convert to Integer value.");
            }
            return n;
        }

        /// <summary>
        /// Throws only for -1, so 0 and other negative sizes pass. f is the type code and is used
        /// only to build the message.
        /// </summary>
        private static void RequireColumnSize(int d, int f)
        {
            if (d == -1)
            {
                throw MessageFormatter.I("", "The provider doesn't specify the columnsize value for type '{0}'", new object[]{TypeNameMapper.T(f)});
            }
        }
        
        /// <summary>
        /// Same -1 test for precision, with the type code used only in the message.
        /// </summary>
        private static void RequirePrecision(int d, int f)
        {
            if (d == -1)
            {
                throw MessageFormatter.I("", "The provider doesn't specify the precision value for type '{0}'", new object[]{TypeNameMapper.T(f)});
            }
        }
        
        /// <summary>
        /// Same -1 test for scale, with the type code used only in the message.
        /// </summary>
        private static void RequireScale(int d, int f)
        {
            if (d == -1)
            {
                throw MessageFormatter.I("", "The provider doesn't specify the scale value for type '{0}'", new object[]{TypeNameMapper.T(f)});
            }
        }

        /// <summary>
        /// Precision is checked first, so a request missing both reports the precision error.
        /// </summary>
        private static void RequirePrecisionAndScale(int d, int f, int i)
        {
            if (d == -1)
            {
                throw MessageFormatter.I("", "The provider doesn't specify the precision value for type '{0}'", new object[]{TypeNameMapper.T(i)});
            }
            if (f == -1)
            {
                throw MessageFormatter.I("", "The provider doesn't specify the scale value for type '{0}'", new object[]{TypeNameMapper.T(i)});
            }
        }
        
        /// <summary>
        /// Fetches a connection property by name and passes it to StringUtil.P with -1. If that
        /// call throws, the setting becomes -1, which the callers treat as unset.
        /// </summary>
        private int ReadIntProperty(DevOpsConnection d, string f)
        {
            string i = d.GetConnectionProperty(f);
            try
            {
                return StringUtil.P(i, -1);
            }
            catch (Exception)
            {
                return -1;
            }
        }
        
        /// <summary>
        /// Like ReadIntProperty, but it passes the caller's fallback i to StringUtil.P. The catch
        /// still returns -1 rather than i, so a failed maxprecision parse yields -1, not 28.
        /// </summary>
        private int ReadIntPropertyOrDefault(DevOpsConnection d, string f, int i)
        {
            string n = d.GetConnectionProperty(f);
            try
            {
                return StringUtil.P(n, i);
            }
            catch (Exception)
            {
                return -1;
            }
        }
    }
}
