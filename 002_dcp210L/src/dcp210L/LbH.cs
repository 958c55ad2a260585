/*
 * Describes a fixed set of connection properties as one flat string table. The single method
 * allocates 2080 slots, fills them as 130 back-to-back records of 16 strings each, and returns the
 * array. Record k sits at slots 16*k through 16*k+15, and each field is found by its offset within
 * that 16-slot stride, not by any delimiter. Each call builds a new array from literals, with no
 * shared state, no input and no branching, so a caller may edit what it receives without affecting
 * later calls.
 */
namespace dcp210L
{
    /// <summary>
    /// Property descriptors collection for System.Data.CData.Access
    /// </summary>
    internal sealed class LbH : AO
    {
        /// <summary>
        /// Provides access to the list of available properties
        /// </summary>
        public string[] qS()
        {
            // The size must stay equal to 16 times the record count: 130 records times 16 gives
            // 2080. Adding a record without growing this number throws IndexOutOfRangeException at
            // the first write past slot 2079. Growing it without filling the new slots leaves null
            // entries at the tail, where a reader expecting strings would meet them. As written,
            // the records fill slots 0 through 2079 with no gaps, so the returned array holds no
            // nulls.
            string[] array = new string[2080];
            // Property number 0

            // Browsable Schemas
            array[0] = "BrowsableSchemas";
            // Offset 1 holds a display form of the key at offset 0, split with single spaces where
            // a lowercase letter meets a capital, so BrowsableSchemas becomes Browsable Schemas. A
            // run of capitals stays together, as in OEMKey to OEM Key and JdbcURL to Jdbc URL. A
            // key with no such boundary, such as Logfile or RTK, appears unchanged.
            array[1] = "Browsable Schemas";
            // Offset 2 names the value type with one of the three spellings used in this table:
            // string, int or bool. It is plain text rather than a System.Type, so a reader must
            // map the spelling itself. The default at offset 3 is stored as text whatever type is
            // given here.
            array[2] = "string";
            // Offset 3 is the default value as text, or empty when the record gives none, as here.
            // Compare MaxRows at slot 35, which holds -1, and MaxLogFileSize at slot 163, which
            // holds 100MB with a unit suffix, so a default is not always a bare number even when
            // it starts with digits.
            array[3] = "";
            array[4] = "";
            // Offset 5 is free help text. Only records 0 through 5 carry any, and from Location at
            // record 6 onward it is empty. Fields are told apart by array position alone, so the
            // commas and periods inside this text need no escaping and cannot shift the fields
            // that follow.
            array[5] = "This property restricts the schemas reported to a subset of the available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC.";
            // Offset 6 holds the text true or false. DataSource, at slot 22, is the only record
            // with true here; this record and all the others hold false.
            array[6] = "false";
            // Offset 7 is a group label, and most records leave it empty. The labels used are
            // Schema, Database, Logging, Caching, OAuth and one more, which holds DbTable, Query
            // and FetchSize. Records with the same label also share the number at offset 11: 35
            // goes with Schema, 30 with Logging and 40 with Caching. Moving a record to another
            // group therefore means changing both fields to keep that pairing.
            array[7] = "Schema";
            // Offset 8 is true for records 0 through 5, the same six that carry help text at
            // offset 5. It is false for every record after them, so these two fields together mark
            // off the first six records.
            array[8] = "true";
            // Offset 9 is usually empty. Six records set it, to one of two words: SENSITIVE on
            // OAuthEncryptKey, OEMKey and PLI, and PASSWORD on OdaPassword, Password and PWD. Any
            // check for tagged values therefore has to look for both spellings.
            array[9] = "";
            // Offset 10 is a number kept as text. It is set on grouped records only and is
            // distinct within each group. In Schema, Location has 1, BrowsableSchemas 2, Tables 3
            // and Views 4, yet the array puts BrowsableSchemas first, so array order does not
            // follow this field.
            array[10] = "2";
            // Offset 11 is a second number kept as text. Twelve ungrouped records set it to 99:
            // MaxRows, SupportEnhancedSQL, UseConnectionPooling, Other, the four Pool records,
            // Readonly, RTK, EnabledScriptTypes and HideProperties. On grouped records it follows
            // the group label, and elsewhere it is empty.
            array[11] = "35";
            // Offset 12 holds a condition written as Key=Value, and it is empty here. Three forms
            // appear. MaxLogFileCount and MaxLogFileSize use Logfile=NotEmpty, the four Pool
            // records use UseConnectionPooling=true, and OAuthEncryptKey gives a comma-separated
            // list after the equals sign. A reader therefore splits at the first equals sign, then
            // splits the right-hand side on commas.
            array[12] = "";
            array[13] = "";
            // Offset 14 is a tag word, empty here. The tags used are FILESELECTOR, FOLDERSELECTOR,
            // MULTILINE and ASTERIABASIC, and Location carries the two words DEFAULT
            // FOLDERSELECTOR. The field can therefore hold more than one space-separated token.
            array[14] = "";
            // Offset 15 repeats the key from offset 0 in every record and closes the 16-slot
            // stride. The next key lands 16 slots after this record's key, here at slot 16.
            // Renaming a property means changing both copies, or lookups by the two positions
            // disagree.
            array[15] = "BrowsableSchemas";
            // Property number 1

            // Data Source
            array[16] = "DataSource";
            // DataSource is record 1, so its base is 16*1 = 16, and each field sits at that base
            // plus its offset: the display name at 17, the type at 18 and the help text at 21.
            array[17] = "Data Source";
            array[18] = "string";
            array[19] = "";
            array[20] = "";
            array[21] = "The full path and name of the MS Access database file.";
            // Slot 22 is offset 6 of record 1 (16 + 6). This is the only true among the offset-6
            // values, which run from slot 6 to slot 2070 in steps of 16.
            array[22] = "true";
            // Database appears as a group label only here. The same word is also the key of record
            // 47 at slot 752. Label and key live at different offsets, 7 and 0, so a search by key
            // must read offset 0 and nothing else.
            array[23] = "Database";
            array[24] = "true";
            array[25] = "";
            // Slot 26 gives 1 and slot 27 gives 6. The value 6 appears at offset 11 in no other
            // record, which matches this being the only record labelled Database.
            array[26] = "1";
            array[27] = "6";
            array[28] = "";
            array[29] = "";
            // FILESELECTOR appears on three records: this one, Logfile at slot 126 and
            // PreloadDataLocation at slot 1550. PreloadDataLocation has no group label, so the tag
            // at offset 14 is set independently of offset 7.
            array[30] = "FILESELECTOR";
            array[31] = "DataSource";
            // Property number 2

            // Max Rows
            array[32] = "MaxRows";
            array[33] = "Max Rows";
            // Record 2 has its base at 32. Its type int at slot 34 and its default -1 at slot 35
            // are both text. Turning the default into a number takes a parse that accepts a
            // leading minus sign, such as int.Parse, which returns -1 for it.
            array[34] = "int";
            array[35] = "-1";
            array[36] = "";
            array[37] = "Limits the number of rows returned rows when no aggregation or group by is used in the query. This helps avoid performance issues at design time.";
            array[38] = "false";
            // MaxRows has help text and true at offset 8 (slot 40) but no group label at slot 39.
            // Records 0 to 5 are set apart by offsets 5 and 8, not by offset 7.
            array[39] = "";
            array[40] = "true";
            array[41] = "";
            array[42] = "";
            // Slot 43 holds 99 while the group label is empty. This is the first of the twelve
            // records that pair an empty label with 99 at offset 11.
            array[43] = "99";
            array[44] = "";
            array[45] = "";
            array[46] = "";
            array[47] = "MaxRows";
            // Property number 3

            // Support Enhanced SQL
            array[48] = "SupportEnhancedSQL";
            array[49] = "Support Enhanced SQL";
            array[50] = "bool";
            // The default is written as lowercase true here, while BooleanAsBit at slot 403 writes
            // True and UseConnectionPooling at slot 67 writes False. bool.Parse and bool.TryParse
            // ignore case, so each of these spellings gives the intended value. An ordinal string
            // comparison with true, however, would treat True and true as different.
            array[51] = "true";
            array[52] = "";
            array[53] = "This property enhances SQL functionality beyond what can be supported through the API directly, by enabling in-memory client-side processing.";
            array[54] = "false";
            array[55] = "";
            array[56] = "true";
            array[57] = "";
            array[58] = "";
            array[59] = "99";
            array[60] = "";
            array[61] = "";
            array[62] = "";
            array[63] = "SupportEnhancedSQL";
            // Property number 4

            // Use Connection Pooling
            array[64] = "UseConnectionPooling";
            array[65] = "Use Connection Pooling";
            array[66] = "bool";
            // The default here is False with a capital F. The four Pool records test this key with
            // the lowercase condition UseConnectionPooling=true at offset 12, at slots 204, 220,
            // 236 and 252. Matching that condition against this value therefore needs a
            // case-insensitive comparison.
            array[67] = "False";
            array[68] = "";
            array[69] = "This property enables connection pooling.";
            array[70] = "false";
            array[71] = "";
            array[72] = "true";
            array[73] = "";
            array[74] = "";
            array[75] = "99";
            array[76] = "";
            array[77] = "";
            // ASTERIABASIC appears at offset 14 on this record alone. The other offset-14 tags in
            // the table are FILESELECTOR, FOLDERSELECTOR, DEFAULT FOLDERSELECTOR and MULTILINE.
            array[78] = "ASTERIABASIC";
            array[79] = "UseConnectionPooling";
            // Property number 5

            // Verbosity
            array[80] = "Verbosity";
            array[81] = "Verbosity";
            // Verbosity is typed string although its default at slot 83 is the digit 1. Offset 2
            // decides how the default is read, so this value stays the text 1 unless a reader
            // converts it itself.
            array[82] = "string";
            array[83] = "1";
            array[84] = "";
            array[85] = "The verbosity level that determines the amount of detail included in the log file.";
            array[86] = "false";
            array[87] = "Logging";
            array[88] = "true";
            array[89] = "";
            // Verbosity is the last of the six records with help text and true at offset 8, and it
            // also belongs to the Logging group. Slot 90 gives 5, and slot 91 gives 30, the
            // offset-11 value shared by all six Logging records.
            array[90] = "5";
            array[91] = "30";
            array[92] = "";
            array[93] = "";
            array[94] = "";
            array[95] = "Verbosity";
            // Property number 6

            // Location
            array[96] = "Location";
            // Location, at base 96, opens the second alphabetical run, records 6 to 19. Every
            // record in that run, like every record in records 0 to 5, has a value at offset 11,
            // whereas from record 20 onward most records leave it empty.
            array[97] = "Location";
            array[98] = "string";
            array[99] = "";
            array[100] = "";
            array[101] = "";
            array[102] = "false";
            // Location is labelled Schema, like records 0, 18 and 19. The four Schema records are
            // not adjacent in the array, so gathering a group means scanning all 130 records and
            // testing offset 7.
            array[103] = "Schema";
            array[104] = "false";
            array[105] = "";
            array[106] = "1";
            array[107] = "35";
            array[108] = "";
            array[109] = "";
            // Slot 110 is the only offset-14 value made of two words. Comparing the whole field to
            // FOLDERSELECTOR misses this record; splitting on the space finds the token.
            array[110] = "DEFAULT FOLDERSELECTOR";
            array[111] = "Location";
            // Property number 7

            // Logfile
            array[112] = "Logfile";
            // Logfile is record 7 with its base at 112. Its key is the left side of the condition
            // Logfile=NotEmpty on records 9 and 10, at slots 156 and 172, so renaming this key
            // would leave those two conditions pointing at a name that no longer exists.
            array[113] = "Logfile";
            array[114] = "string";
            array[115] = "";
            array[116] = "";
            array[117] = "";
            array[118] = "false";
            array[119] = "Logging";
            array[120] = "false";
            array[121] = "";
            array[122] = "1";
            array[123] = "30";
            array[124] = "";
            array[125] = "";
            array[126] = "FILESELECTOR";
            array[127] = "Logfile";
            // Property number 8

            // Log Modules
            array[128] = "LogModules";
            array[129] = "Log Modules";
            array[130] = "string";
            array[131] = "";
            array[132] = "";
            array[133] = "";
            array[134] = "false";
            array[135] = "Logging";
            array[136] = "false";
            array[137] = "";
            // Within Logging the offset-10 values are Logfile 1, Verbosity 5, LogModules 6 here,
            // MaxLogFileSize 10, MaxLogFileCount 11 and LogPrefix 20. They are distinct but not
            // consecutive, and the array places MaxLogFileCount, with 11, before MaxLogFileSize,
            // with 10.
            array[138] = "6";
            array[139] = "30";
            array[140] = "";
            array[141] = "";
            array[142] = "";
            array[143] = "LogModules";
            // Property number 9

            // Max Log File Count
            array[144] = "MaxLogFileCount";
            array[145] = "Max Log File Count";
            array[146] = "int";
            // MaxLogFileCount is typed int with default -1 at slot 147, the same default text
            // MaxRows holds at slot 35. Both need a signed parse.
            array[147] = "-1";
            array[148] = "";
            array[149] = "";
            array[150] = "false";
            array[151] = "Logging";
            array[152] = "false";
            array[153] = "";
            array[154] = "11";
            array[155] = "30";
            // The right side here is the word NotEmpty, unlike the literal true used by the Pool
            // records. Conditions at offset 12 therefore do not share one kind of right-hand
            // value.
            array[156] = "Logfile=NotEmpty";
            array[157] = "";
            array[158] = "";
            array[159] = "MaxLogFileCount";
            // Property number 10

            // Max Log File Size
            array[160] = "MaxLogFileSize";
            array[161] = "Max Log File Size";
            array[162] = "string";
            // The default 100MB carries a unit suffix. int.Parse on it throws FormatException, so
            // the value has to be taken as string, as offset 2 says, with any size conversion done
            // separately.
            array[163] = "100MB";
            array[164] = "";
            array[165] = "";
            array[166] = "false";
            array[167] = "Logging";
            array[168] = "false";
            array[169] = "";
            array[170] = "10";
            array[171] = "30";
            array[172] = "Logfile=NotEmpty";
            array[173] = "";
            array[174] = "";
            array[175] = "MaxLogFileSize";
            // Property number 11

            // Other
            array[176] = "Other";
            // Other is record 11 with its base at 176. It has no group label and no help text, but
            // it still holds 99 at slot 187, as every record in the run from 6 to 19 has some
            // value at offset 11.
            array[177] = "Other";
            array[178] = "string";
            array[179] = "";
            array[180] = "";
            array[181] = "";
            array[182] = "false";
            array[183] = "";
            array[184] = "false";
            array[185] = "";
            array[186] = "";
            array[187] = "99";
            array[188] = "";
            array[189] = "";
            array[190] = "";
            array[191] = "Other";
            // Property number 12

            // Pool Idle Timeout
            array[192] = "PoolIdleTimeout";
            // PoolIdleTimeout, PoolMaxSize, PoolMinSize and PoolWaitTime are records 12 to 15,
            // with bases at 192, 208, 224 and 240. All four are int with defaults 60, 100, 1 and
            // 60, and all four carry the same condition at offset 12.
            array[193] = "Pool Idle Timeout";
            array[194] = "int";
            array[195] = "60";
            array[196] = "";
            array[197] = "";
            array[198] = "false";
            array[199] = "";
            array[200] = "false";
            array[201] = "";
            array[202] = "";
            array[203] = "99";
            array[204] = "UseConnectionPooling=true";
            array[205] = "";
            array[206] = "";
            array[207] = "PoolIdleTimeout";
            // Property number 13

            // Pool Max Size
            array[208] = "PoolMaxSize";
            array[209] = "Pool Max Size";
            array[210] = "int";
            // PoolMaxSize defaults to 100 at slot 211, and PoolMinSize defaults to 1 at slot 227.
            // The table only stores these two numbers, so keeping the minimum at or below the
            // maximum is up to whoever edits them.
            array[211] = "100";
            array[212] = "";
            array[213] = "";
            array[214] = "false";
            array[215] = "";
            array[216] = "false";
            array[217] = "";
            array[218] = "";
            array[219] = "99";
            array[220] = "UseConnectionPooling=true";
            array[221] = "";
            array[222] = "";
            array[223] = "PoolMaxSize";
            // Property number 14

            // Pool Min Size
            array[224] = "PoolMinSize";
            array[225] = "Pool Min Size";
            array[226] = "int";
            array[227] = "1";
            array[228] = "";
            array[229] = "";
            array[230] = "false";
            array[231] = "";
            array[232] = "false";
            array[233] = "";
            array[234] = "";
            array[235] = "99";
            array[236] = "UseConnectionPooling=true";
            array[237] = "";
            array[238] = "";
            array[239] = "PoolMinSize";
            // Property number 15

            // Pool Wait Time
            array[240] = "PoolWaitTime";
            array[241] = "Pool Wait Time";
            array[242] = "int";
            array[243] = "60";
            array[244] = "";
            array[245] = "";
            array[246] = "false";
            array[247] = "";
            array[248] = "false";
            array[249] = "";
            array[250] = "";
            array[251] = "99";
            array[252] = "UseConnectionPooling=true";
            array[253] = "";
            array[254] = "";
            array[255] = "PoolWaitTime";
            // Property number 16

            // Readonly
            array[256] = "Readonly";
            array[257] = "Readonly";
            array[258] = "bool";
            // Readonly is record 16 with its base at 256. Its bool default false sits at slot 259,
            // and like the other ungrouped records of this run it holds 99 at slot 267.
            array[259] = "false";
            array[260] = "";
            array[261] = "";
            array[262] = "false";
            array[263] = "";
            array[264] = "false";
            array[265] = "";
            array[266] = "";
            array[267] = "99";
            array[268] = "";
            array[269] = "";
            array[270] = "";
            array[271] = "Readonly";
            // Property number 17

            // RTK
            array[272] = "RTK";
            // RTK is record 17 with its base at 272. Its display name at slot 273 is the key
            // unchanged, since an all-capital key has no lowercase-to-uppercase boundary to split
            // at.
            array[273] = "RTK";
            array[274] = "string";
            array[275] = "";
            array[276] = "";
            array[277] = "";
            array[278] = "false";
            array[279] = "";
            array[280] = "false";
            array[281] = "";
            array[282] = "";
            array[283] = "99";
            array[284] = "";
            array[285] = "";
            array[286] = "";
            array[287] = "RTK";
            // Property number 18

            // Tables
            array[288] = "Tables";
            array[289] = "Tables";
            array[290] = "string";
            array[291] = "";
            array[292] = "";
            array[293] = "";
            array[294] = "false";
            array[295] = "Schema";
            array[296] = "false";
            array[297] = "";
            // Tables holds 3 at slot 298, third in the Schema group by offset 10, and 35 at slot
            // 299.
            array[298] = "3";
            array[299] = "35";
            array[300] = "";
            array[301] = "";
            array[302] = "";
            array[303] = "Tables";
            // Property number 19

            // Views
            array[304] = "Views";
            array[305] = "Views";
            array[306] = "string";
            array[307] = "";
            array[308] = "";
            array[309] = "";
            array[310] = "false";
            array[311] = "Schema";
            array[312] = "false";
            array[313] = "";
            // Views holds 4 at slot 314 and ends the second run at record 19. Its last slot is
            // 319, the slot before AllowLoadLocalInfile's key at 320.
            array[314] = "4";
            array[315] = "35";
            array[316] = "";
            array[317] = "";
            array[318] = "";
            array[319] = "Views";
            // Property number 20

            // Allow Load Local Infile
            array[320] = "AllowLoadLocalInfile";
            // From record 20 to the end, keys run in alphabetical order ignoring case. For
            // example, EnabledScriptTypes comes before EnableLooseCriteriaEvaluation, although an
            // ordinal comparison would put the capital L first. Records 0 to 5 and 6 to 19 are
            // each alphabetical on their own.
            array[321] = "Allow Load Local Infile";
            array[322] = "string";
            array[323] = "";
            array[324] = "";
            array[325] = "";
            array[326] = "false";
            array[327] = "";
            array[328] = "false";
            array[329] = "";
            // Most records from 20 on set only offsets 0, 1, 2 and 15, and sometimes 3. They hold
            // false at offsets 6 and 8 and leave the other fields empty. AllowLoadLocalInfile here
            // is such a record, typed string with no default.
            array[330] = "";
            array[331] = "";
            array[332] = "";
            array[333] = "";
            array[334] = "";
            array[335] = "AllowLoadLocalInfile";
            // Property number 21

            // Allow Local Infile
            array[336] = "AllowLocalInfile";
            array[337] = "Allow Local Infile";
            array[338] = "string";
            array[339] = "";
            array[340] = "";
            array[341] = "";
            array[342] = "false";
            array[343] = "";
            array[344] = "false";
            array[345] = "";
            array[346] = "";
            array[347] = "";
            array[348] = "";
            array[349] = "";
            array[350] = "";
            array[351] = "AllowLocalInfile";
            // Property number 22

            // Allow Normalize Bit As Bool
            array[352] = "AllowNormalizeBitAsBool";
            array[353] = "Allow Normalize Bit As Bool";
            array[354] = "bool";
            // AllowNormalizeBitAsBool is record 22 with its base at 352. Its bool default false is
            // at slot 355, and it carries no group, tag or condition.
            array[355] = "false";
            array[356] = "";
            array[357] = "";
            array[358] = "false";
            array[359] = "";
            array[360] = "false";
            array[361] = "";
            array[362] = "";
            array[363] = "";
            array[364] = "";
            array[365] = "";
            array[366] = "";
            array[367] = "AllowNormalizeBitAsBool";
            // Property number 23

            // Allow Read Only Columns In Update
            array[368] = "AllowReadOnlyColumnsInUpdate";
            array[369] = "Allow Read Only Columns In Update";
            array[370] = "bool";
            array[371] = "false";
            array[372] = "";
            array[373] = "";
            array[374] = "false";
            array[375] = "";
            array[376] = "false";
            array[377] = "";
            array[378] = "";
            array[379] = "";
            array[380] = "";
            array[381] = "";
            array[382] = "";
            array[383] = "AllowReadOnlyColumnsInUpdate";
            // Property number 24

            // Auto Cache
            array[384] = "AutoCache";
            array[385] = "Auto Cache";
            array[386] = "bool";
            array[387] = "false";
            array[388] = "";
            array[389] = "";
            array[390] = "false";
            array[391] = "Caching";
            array[392] = "false";
            array[393] = "";
            // AutoCache opens the Caching group, the largest group with eighteen records, and
            // holds 1 at slot 394. Every Caching record has 40 at offset 11, here at slot 395.
            array[394] = "1";
            array[395] = "40";
            array[396] = "";
            array[397] = "";
            array[398] = "";
            array[399] = "AutoCache";
            // Property number 25

            // Boolean As Bit
            array[400] = "BooleanAsBit";
            array[401] = "Boolean As Bit";
            array[402] = "bool";
            // BooleanAsBit defaults to True at slot 403, one of the capitalised bool defaults.
            // CheckPromptMode at slot 643 and SupportAccessLinkedMode at slot 1859 use the same
            // spelling.
            array[403] = "True";
            array[404] = "";
            array[405] = "";
            array[406] = "false";
            array[407] = "";
            array[408] = "false";
            array[409] = "";
            array[410] = "";
            array[411] = "";
            array[412] = "";
            array[413] = "";
            array[414] = "";
            array[415] = "BooleanAsBit";
            // Property number 26

            // Boolean Column Size
            array[416] = "BooleanColumnSize";
            array[417] = "Boolean Column Size";
            array[418] = "string";
            array[419] = "";
            array[420] = "";
            array[421] = "";
            array[422] = "false";
            array[423] = "";
            array[424] = "false";
            array[425] = "";
            array[426] = "";
            array[427] = "";
            array[428] = "";
            array[429] = "";
            array[430] = "";
            array[431] = "BooleanColumnSize";
            // Property number 27

            // Cache Command Timeout
            array[432] = "CacheCommandTimeout";
            array[433] = "Cache Command Timeout";
            array[434] = "string";
            // CacheCommandTimeout is typed string with default 300 at slot 435, while
            // CacheTolerance is typed int with default 600 at slot 595. Both defaults are digits,
            // so only offset 2 tells a reader which one to convert.
            array[435] = "300";
            array[436] = "";
            array[437] = "";
            array[438] = "false";
            array[439] = "Caching";
            array[440] = "false";
            array[441] = "";
            // Slot 442 holds 50, one of the higher offset-10 values in Caching. The Caching values
            // run 1, 2, 3, 5, 10, 15, 16, 20, 25, then 50 and 53 to 60, so they are unique but
            // leave gaps.
            array[442] = "50";
            array[443] = "40";
            array[444] = "";
            array[445] = "";
            array[446] = "";
            array[447] = "CacheCommandTimeout";
            // Property number 28

            // Cache Connection
            array[448] = "CacheConnection";
            array[449] = "Cache Connection";
            array[450] = "string";
            array[451] = "";
            array[452] = "";
            array[453] = "";
            array[454] = "false";
            array[455] = "Caching";
            array[456] = "false";
            array[457] = "";
            array[458] = "5";
            array[459] = "40";
            array[460] = "";
            array[461] = "";
            array[462] = "";
            array[463] = "CacheConnection";
            // Property number 29

            // Cache Driver
            array[464] = "CacheDriver";
            array[465] = "Cache Driver";
            array[466] = "string";
            array[467] = "";
            array[468] = "";
            array[469] = "";
            array[470] = "false";
            array[471] = "Caching";
            array[472] = "false";
            array[473] = "";
            array[474] = "3";
            array[475] = "40";
            array[476] = "";
            array[477] = "";
            array[478] = "";
            array[479] = "CacheDriver";
            // Property number 30

            // Cache Location
            array[480] = "CacheLocation";
            array[481] = "Cache Location";
            array[482] = "string";
            array[483] = "";
            array[484] = "";
            array[485] = "";
            array[486] = "false";
            array[487] = "Caching";
            array[488] = "false";
            array[489] = "";
            array[490] = "10";
            array[491] = "40";
            array[492] = "";
            array[493] = "";
            // CacheLocation holds the only plain FOLDERSELECTOR, at slot 494. Location's slot 110
            // contains the same word after DEFAULT.
            array[494] = "FOLDERSELECTOR";
            array[495] = "CacheLocation";
            // Property number 31

            // Cache Metadata
            array[496] = "CacheMetadata";
            array[497] = "Cache Metadata";
            array[498] = "bool";
            array[499] = "false";
            array[500] = "";
            array[501] = "";
            array[502] = "false";
            array[503] = "Caching";
            array[504] = "false";
            array[505] = "";
            array[506] = "20";
            array[507] = "40";
            array[508] = "";
            array[509] = "";
            array[510] = "";
            array[511] = "CacheMetadata";
            // Property number 32

            // Cache Options
            array[512] = "CacheOptions";
            array[513] = "Cache Options";
            array[514] = "string";
            array[515] = "";
            array[516] = "";
            array[517] = "";
            array[518] = "false";
            array[519] = "Caching";
            array[520] = "false";
            array[521] = "";
            array[522] = "53";
            array[523] = "40";
            array[524] = "";
            array[525] = "";
            array[526] = "";
            array[527] = "CacheOptions";
            // Property number 33

            // Cache Provider
            array[528] = "CacheProvider";
            array[529] = "Cache Provider";
            array[530] = "string";
            array[531] = "";
            array[532] = "";
            array[533] = "";
            array[534] = "false";
            array[535] = "Caching";
            array[536] = "false";
            array[537] = "";
            // CacheProvider holds 2 at slot 538, and CacheDriver holds 3 at slot 474. By offset 10
            // the Caching order is AutoCache, CacheProvider, CacheDriver, CacheConnection, while
            // the alphabetical array puts CacheDriver before CacheProvider.
            array[538] = "2";
            array[539] = "40";
            array[540] = "";
            array[541] = "";
            array[542] = "";
            array[543] = "CacheProvider";
            // Property number 34

            // Cache Schema
            array[544] = "CacheSchema";
            array[545] = "Cache Schema";
            array[546] = "string";
            array[547] = "";
            array[548] = "";
            array[549] = "";
            array[550] = "false";
            array[551] = "Caching";
            array[552] = "false";
            array[553] = "";
            array[554] = "25";
            array[555] = "40";
            array[556] = "";
            array[557] = "";
            array[558] = "";
            array[559] = "CacheSchema";
            // Property number 35

            // Cache Status Connection
            array[560] = "CacheStatusConnection";
            array[561] = "Cache Status Connection";
            array[562] = "string";
            array[563] = "";
            array[564] = "";
            array[565] = "";
            array[566] = "false";
            array[567] = "Caching";
            array[568] = "false";
            array[569] = "";
            array[570] = "54";
            array[571] = "40";
            array[572] = "";
            array[573] = "";
            array[574] = "";
            array[575] = "CacheStatusConnection";
            // Property number 36

            // Cache Status Provider
            array[576] = "CacheStatusProvider";
            array[577] = "Cache Status Provider";
            array[578] = "string";
            array[579] = "";
            array[580] = "";
            array[581] = "";
            array[582] = "false";
            array[583] = "Caching";
            array[584] = "false";
            array[585] = "";
            array[586] = "55";
            array[587] = "40";
            array[588] = "";
            array[589] = "";
            array[590] = "";
            array[591] = "CacheStatusProvider";
            // Property number 37

            // Cache Tolerance
            array[592] = "CacheTolerance";
            array[593] = "Cache Tolerance";
            array[594] = "int";
            // CacheTolerance holds 600 as its int default at slot 595 and 15 at offset 10 (slot
            // 602). The value 15 places it just before Offline, whose 16 sits at slot 1482.
            array[595] = "600";
            array[596] = "";
            array[597] = "";
            array[598] = "false";
            array[599] = "Caching";
            array[600] = "false";
            array[601] = "";
            array[602] = "15";
            array[603] = "40";
            array[604] = "";
            array[605] = "";
            array[606] = "";
            array[607] = "CacheTolerance";
            // Property number 38

            // Cache Transaction Size
            array[608] = "CacheTransactionSize";
            array[609] = "Cache Transaction Size";
            array[610] = "string";
            array[611] = "";
            array[612] = "";
            array[613] = "";
            array[614] = "false";
            array[615] = "Caching";
            array[616] = "false";
            array[617] = "";
            array[618] = "56";
            array[619] = "40";
            array[620] = "";
            array[621] = "";
            array[622] = "";
            array[623] = "CacheTransactionSize";
            // Property number 39

            // Charset
            array[624] = "Charset";
            array[625] = "Charset";
            array[626] = "string";
            array[627] = "";
            array[628] = "";
            array[629] = "";
            array[630] = "false";
            array[631] = "";
            array[632] = "false";
            array[633] = "";
            array[634] = "";
            array[635] = "";
            array[636] = "";
            array[637] = "";
            array[638] = "";
            array[639] = "Charset";
            // Property number 40

            // Check Prompt Mode
            array[640] = "CheckPromptMode";
            array[641] = "Check Prompt Mode";
            array[642] = "bool";
            // CheckPromptMode is record 40 with its base at 640. Its default True at slot 643 is
            // written with a capital, which bool.Parse accepts because it ignores case.
            array[643] = "True";
            array[644] = "";
            array[645] = "";
            array[646] = "false";
            array[647] = "";
            array[648] = "false";
            array[649] = "";
            array[650] = "";
            array[651] = "";
            array[652] = "";
            array[653] = "";
            array[654] = "";
            array[655] = "CheckPromptMode";
            // Property number 41

            // Class
            array[656] = "Class";
            array[657] = "Class";
            array[658] = "string";
            array[659] = "";
            array[660] = "";
            array[661] = "";
            array[662] = "false";
            array[663] = "";
            array[664] = "false";
            array[665] = "";
            array[666] = "";
            array[667] = "";
            array[668] = "";
            array[669] = "";
            array[670] = "";
            array[671] = "Class";
            // Property number 42

            // Client Culture
            array[672] = "ClientCulture";
            array[673] = "Client Culture";
            array[674] = "string";
            array[675] = "";
            array[676] = "";
            array[677] = "";
            array[678] = "false";
            array[679] = "";
            array[680] = "false";
            array[681] = "";
            array[682] = "";
            array[683] = "";
            array[684] = "";
            array[685] = "";
            array[686] = "";
            array[687] = "ClientCulture";
            // Property number 43

            // Connect Timeout
            array[688] = "ConnectTimeout";
            array[689] = "Connect Timeout";
            array[690] = "string";
            array[691] = "";
            array[692] = "";
            array[693] = "";
            array[694] = "false";
            array[695] = "";
            array[696] = "false";
            array[697] = "";
            array[698] = "";
            array[699] = "";
            array[700] = "";
            array[701] = "";
            array[702] = "";
            array[703] = "ConnectTimeout";
            // Property number 44

            // Content Bidi Format Str
            array[704] = "ContentBidiFormatStr";
            array[705] = "Content Bidi Format Str";
            array[706] = "string";
            array[707] = "";
            array[708] = "";
            array[709] = "";
            array[710] = "false";
            array[711] = "";
            array[712] = "false";
            array[713] = "";
            array[714] = "";
            array[715] = "";
            array[716] = "";
            array[717] = "";
            array[718] = "";
            array[719] = "ContentBidiFormatStr";
            // Property number 45

            // Convert Datetime To GMT
            array[720] = "ConvertDatetimeToGMT";
            array[721] = "Convert Datetime To GMT";
            array[722] = "bool";
            // ConvertDatetimeToGMT is typed bool but has an empty default at slot 723. bool.Parse
            // on an empty string throws FormatException, so empty must be treated as no default
            // before parsing. Seven bool records are like this, and the last is
            // UseInternalSecurityAPI at slot 2019.
            array[723] = "";
            array[724] = "";
            array[725] = "";
            array[726] = "false";
            array[727] = "";
            array[728] = "false";
            array[729] = "";
            array[730] = "";
            array[731] = "";
            array[732] = "";
            array[733] = "";
            array[734] = "";
            array[735] = "ConvertDatetimeToGMT";
            // Property number 46

            // Culture
            array[736] = "Culture";
            array[737] = "Culture";
            array[738] = "string";
            array[739] = "";
            array[740] = "";
            array[741] = "";
            array[742] = "false";
            array[743] = "";
            array[744] = "false";
            array[745] = "";
            array[746] = "";
            array[747] = "";
            array[748] = "";
            array[749] = "";
            array[750] = "";
            array[751] = "Culture";
            // Property number 47

            // Database
            array[752] = "Database";
            // Database is record 47 with its base at 752. It is a key distinct from the Database
            // group label at slot 23, and it carries no group of its own.
            array[753] = "Database";
            array[754] = "string";
            array[755] = "";
            array[756] = "";
            array[757] = "";
            array[758] = "false";
            array[759] = "";
            array[760] = "false";
            array[761] = "";
            array[762] = "";
            array[763] = "";
            array[764] = "";
            array[765] = "";
            array[766] = "";
            array[767] = "Database";
            // Property number 48

            // Date String Format
            array[768] = "DateStringFormat";
            array[769] = "Date String Format";
            array[770] = "string";
            array[771] = "";
            array[772] = "";
            array[773] = "";
            array[774] = "false";
            array[775] = "";
            array[776] = "false";
            array[777] = "";
            array[778] = "";
            array[779] = "";
            array[780] = "";
            array[781] = "";
            array[782] = "";
            array[783] = "DateStringFormat";
            // Property number 49

            // Date Time String Format
            array[784] = "DateTimeStringFormat";
            array[785] = "Date Time String Format";
            array[786] = "string";
            array[787] = "";
            array[788] = "";
            array[789] = "";
            array[790] = "false";
            array[791] = "";
            array[792] = "false";
            array[793] = "";
            array[794] = "";
            array[795] = "";
            array[796] = "";
            array[797] = "";
            array[798] = "";
            array[799] = "DateTimeStringFormat";
            // Property number 50

            // Db Table
            array[800] = "DbTable";
            array[801] = "Db Table";
            array[802] = "string";
            array[803] = "";
            array[804] = "";
            array[805] = "";
            array[806] = "false";
            // DbTable is record 50 with its base at 800 and opens a three-record group whose label
            // sits at slot 807. The members DbTable, Query and FetchSize hold 1, 2 and 3 at offset
            // 10 and 51 at offset 11, at slots 810/811, 1610/1611 and 1098/1099.
            array[807] = "Spark";
            array[808] = "false";
            array[809] = "";
            array[810] = "1";
            array[811] = "51";
            array[812] = "";
            array[813] = "";
            array[814] = "";
            array[815] = "DbTable";
            // Property number 51

            // Default Column Size
            array[816] = "DefaultColumnSize";
            array[817] = "Default Column Size";
            array[818] = "string";
            array[819] = "";
            array[820] = "";
            array[821] = "";
            array[822] = "false";
            array[823] = "";
            array[824] = "false";
            array[825] = "";
            array[826] = "";
            array[827] = "";
            array[828] = "";
            array[829] = "";
            array[830] = "";
            array[831] = "DefaultColumnSize";
            // Property number 52

            // Default Decimal Precision
            array[832] = "DefaultDecimalPrecision";
            array[833] = "Default Decimal Precision";
            array[834] = "string";
            array[835] = "";
            array[836] = "";
            array[837] = "";
            array[838] = "false";
            array[839] = "";
            array[840] = "false";
            array[841] = "";
            array[842] = "";
            array[843] = "";
            array[844] = "";
            array[845] = "";
            array[846] = "";
            array[847] = "DefaultDecimalPrecision";
            // Property number 53

            // Default Decimal Scale
            array[848] = "DefaultDecimalScale";
            array[849] = "Default Decimal Scale";
            array[850] = "string";
            array[851] = "";
            array[852] = "";
            array[853] = "";
            array[854] = "false";
            array[855] = "";
            array[856] = "false";
            array[857] = "";
            array[858] = "";
            array[859] = "";
            array[860] = "";
            array[861] = "";
            array[862] = "";
            array[863] = "DefaultDecimalScale";
            // Property number 54

            // Default Timestamp Scale
            array[864] = "DefaultTimestampScale";
            array[865] = "Default Timestamp Scale";
            array[866] = "string";
            array[867] = "";
            array[868] = "";
            array[869] = "";
            array[870] = "false";
            array[871] = "";
            array[872] = "false";
            array[873] = "";
            array[874] = "";
            array[875] = "";
            array[876] = "";
            array[877] = "";
            array[878] = "";
            array[879] = "DefaultTimestampScale";
            // Property number 55

            // Disable Telemetry
            array[880] = "DisableTelemetry";
            array[881] = "Disable Telemetry";
            array[882] = "string";
            array[883] = "";
            array[884] = "";
            array[885] = "";
            array[886] = "false";
            array[887] = "";
            array[888] = "false";
            array[889] = "";
            array[890] = "";
            array[891] = "";
            array[892] = "";
            array[893] = "";
            array[894] = "";
            array[895] = "DisableTelemetry";
            // Property number 56

            // Driver
            array[896] = "Driver";
            array[897] = "Driver";
            array[898] = "string";
            array[899] = "";
            array[900] = "";
            array[901] = "";
            array[902] = "false";
            array[903] = "";
            array[904] = "false";
            array[905] = "";
            array[906] = "";
            array[907] = "";
            array[908] = "";
            array[909] = "";
            array[910] = "";
            array[911] = "Driver";
            // Property number 57

            // Empty Date Value
            array[912] = "EmptyDateValue";
            array[913] = "Empty Date Value";
            array[914] = "string";
            array[915] = "";
            array[916] = "";
            array[917] = "";
            array[918] = "false";
            array[919] = "";
            array[920] = "false";
            array[921] = "";
            array[922] = "";
            array[923] = "";
            array[924] = "";
            array[925] = "";
            array[926] = "";
            array[927] = "EmptyDateValue";
            // Property number 58

            // Enabled Script Types
            array[928] = "EnabledScriptTypes";
            array[929] = "Enabled Script Types";
            array[930] = "string";
            array[931] = "";
            array[932] = "";
            array[933] = "";
            array[934] = "false";
            array[935] = "";
            array[936] = "false";
            array[937] = "";
            array[938] = "";
            // After record 19, only two ungrouped records set offset 11: EnabledScriptTypes here
            // at slot 939 and HideProperties at slot 1131, both to 99.
            array[939] = "99";
            array[940] = "";
            array[941] = "";
            array[942] = "";
            array[943] = "EnabledScriptTypes";
            // Property number 59

            // Enable Loose Criteria Evaluation
            array[944] = "EnableLooseCriteriaEvaluation";
            // EnableLooseCriteriaEvaluation is record 59 and follows EnabledScriptTypes. That
            // order holds only when letters are compared without regard to case, because lowercase
            // d sorts after capital L in ordinal order.
            array[945] = "Enable Loose Criteria Evaluation";
            array[946] = "bool";
            array[947] = "false";
            array[948] = "";
            array[949] = "";
            array[950] = "false";
            array[951] = "";
            array[952] = "false";
            array[953] = "";
            array[954] = "";
            array[955] = "";
            array[956] = "";
            array[957] = "";
            array[958] = "";
            array[959] = "EnableLooseCriteriaEvaluation";
            // Property number 60

            // Enable Multipe Syncs
            array[960] = "EnableMultipeSyncs";
            array[961] = "Enable Multipe Syncs";
            array[962] = "bool";
            array[963] = "false";
            array[964] = "";
            array[965] = "";
            array[966] = "false";
            array[967] = "";
            array[968] = "false";
            array[969] = "";
            array[970] = "";
            array[971] = "";
            array[972] = "";
            array[973] = "";
            array[974] = "";
            array[975] = "EnableMultipeSyncs";
            // Property number 61

            // Enable Power BI Criteria Modifier
            array[976] = "EnablePowerBICriteriaModifier";
            array[977] = "Enable Power BI Criteria Modifier";
            array[978] = "bool";
            array[979] = "false";
            array[980] = "";
            array[981] = "";
            array[982] = "false";
            array[983] = "";
            array[984] = "false";
            array[985] = "";
            array[986] = "";
            array[987] = "";
            array[988] = "";
            array[989] = "";
            array[990] = "";
            array[991] = "EnablePowerBICriteriaModifier";
            // Property number 62

            // Enc Algo
            array[992] = "EncAlgo";
            array[993] = "Enc Algo";
            array[994] = "string";
            array[995] = "";
            array[996] = "";
            array[997] = "";
            array[998] = "false";
            array[999] = "";
            array[1000] = "false";
            array[1001] = "";
            array[1002] = "";
            array[1003] = "";
            array[1004] = "";
            array[1005] = "";
            array[1006] = "";
            array[1007] = "EncAlgo";
            // Property number 63

            // Enc IV
            array[1008] = "EncIV";
            array[1009] = "Enc IV";
            array[1010] = "string";
            array[1011] = "";
            array[1012] = "";
            array[1013] = "";
            array[1014] = "false";
            array[1015] = "";
            array[1016] = "false";
            array[1017] = "";
            array[1018] = "";
            array[1019] = "";
            array[1020] = "";
            array[1021] = "";
            array[1022] = "";
            array[1023] = "EncIV";
            // Property number 64

            // Enc Key
            array[1024] = "EncKey";
            array[1025] = "Enc Key";
            array[1026] = "string";
            array[1027] = "";
            array[1028] = "";
            array[1029] = "";
            array[1030] = "false";
            array[1031] = "";
            array[1032] = "false";
            array[1033] = "";
            array[1034] = "";
            array[1035] = "";
            array[1036] = "";
            array[1037] = "";
            array[1038] = "";
            array[1039] = "EncKey";
            // Property number 65

            // Enc Key Len
            array[1040] = "EncKeyLen";
            array[1041] = "Enc Key Len";
            array[1042] = "string";
            array[1043] = "";
            array[1044] = "";
            array[1045] = "";
            array[1046] = "false";
            array[1047] = "";
            array[1048] = "false";
            array[1049] = "";
            array[1050] = "";
            array[1051] = "";
            array[1052] = "";
            array[1053] = "";
            array[1054] = "";
            array[1055] = "EncKeyLen";
            // Property number 66

            // Exclude Embedded Schemas
            array[1056] = "ExcludeEmbeddedSchemas";
            array[1057] = "Exclude Embedded Schemas";
            array[1058] = "string";
            // Type and default are independent fields. This record is typed string yet holds the
            // text False at slot 1059, so a reader choosing how to parse must go by offset 2, not
            // by how offset 3 looks.
            array[1059] = "False";
            array[1060] = "";
            array[1061] = "";
            array[1062] = "false";
            array[1063] = "";
            array[1064] = "false";
            array[1065] = "";
            array[1066] = "";
            array[1067] = "";
            array[1068] = "";
            array[1069] = "";
            array[1070] = "";
            array[1071] = "ExcludeEmbeddedSchemas";
            // Property number 67

            // Execute Stored Proc For Schema
            array[1072] = "ExecuteStoredProcForSchema";
            array[1073] = "Execute Stored Proc For Schema";
            array[1074] = "string";
            array[1075] = "True";
            array[1076] = "";
            array[1077] = "";
            array[1078] = "false";
            array[1079] = "";
            array[1080] = "false";
            array[1081] = "";
            array[1082] = "";
            array[1083] = "";
            array[1084] = "";
            array[1085] = "";
            array[1086] = "";
            array[1087] = "ExecuteStoredProcForSchema";
            // Property number 68

            // Fetch Size
            array[1088] = "FetchSize";
            array[1089] = "Fetch Size";
            array[1090] = "int";
            // FetchSize is typed int with an empty default at slot 1091. int.Parse on an empty
            // string throws FormatException, so empty has to be treated as no default here, just
            // as for the empty bool defaults.
            array[1091] = "";
            array[1092] = "";
            array[1093] = "";
            array[1094] = "false";
            array[1095] = "Spark";
            array[1096] = "false";
            array[1097] = "";
            array[1098] = "3";
            array[1099] = "51";
            array[1100] = "";
            array[1101] = "";
            array[1102] = "";
            array[1103] = "FetchSize";
            // Property number 69

            // Hide Connection String In Log
            array[1104] = "HideConnectionStringInLog";
            array[1105] = "Hide Connection String In Log";
            array[1106] = "bool";
            array[1107] = "false";
            array[1108] = "";
            array[1109] = "";
            array[1110] = "false";
            array[1111] = "";
            array[1112] = "false";
            array[1113] = "";
            array[1114] = "";
            array[1115] = "";
            array[1116] = "";
            array[1117] = "";
            array[1118] = "";
            array[1119] = "HideConnectionStringInLog";
            // Property number 70

            // Hide Properties
            array[1120] = "HideProperties";
            array[1121] = "Hide Properties";
            array[1122] = "string";
            array[1123] = "";
            array[1124] = "";
            array[1125] = "";
            array[1126] = "false";
            array[1127] = "";
            array[1128] = "false";
            array[1129] = "";
            array[1130] = "";
            // HideProperties is record 70 with its base at 1120. Besides the 99 at slot 1131, it
            // has no group label, tag or condition.
            array[1131] = "99";
            array[1132] = "";
            array[1133] = "";
            array[1134] = "";
            array[1135] = "HideProperties";
            // Property number 71

            // Ignore Type Errors
            array[1136] = "IgnoreTypeErrors";
            array[1137] = "Ignore Type Errors";
            array[1138] = "string";
            array[1139] = "";
            array[1140] = "";
            array[1141] = "";
            array[1142] = "false";
            array[1143] = "";
            array[1144] = "false";
            array[1145] = "";
            array[1146] = "";
            array[1147] = "";
            array[1148] = "";
            array[1149] = "";
            array[1150] = "";
            array[1151] = "IgnoreTypeErrors";
            // Property number 72

            // Ignore Types
            array[1152] = "IgnoreTypes";
            array[1153] = "Ignore Types";
            array[1154] = "string";
            array[1155] = "";
            array[1156] = "";
            array[1157] = "";
            array[1158] = "false";
            array[1159] = "";
            array[1160] = "false";
            array[1161] = "";
            array[1162] = "";
            array[1163] = "";
            array[1164] = "";
            array[1165] = "";
            array[1166] = "";
            array[1167] = "IgnoreTypes";
            // Property number 73

            // Include Synonyms
            array[1168] = "IncludeSynonyms";
            array[1169] = "Include Synonyms";
            array[1170] = "string";
            array[1171] = "";
            array[1172] = "";
            array[1173] = "";
            array[1174] = "false";
            array[1175] = "";
            array[1176] = "false";
            array[1177] = "";
            array[1178] = "";
            array[1179] = "";
            array[1180] = "";
            array[1181] = "";
            array[1182] = "";
            array[1183] = "IncludeSynonyms";
            // Property number 74

            // Invariant Decimal String
            array[1184] = "InvariantDecimalString";
            array[1185] = "Invariant Decimal String";
            array[1186] = "bool";
            // InvariantDecimalString defaults to False at slot 1187. This is the capitalised
            // spelling, while HideConnectionStringInLog, two records earlier, uses lowercase false
            // at slot 1107.
            array[1187] = "False";
            array[1188] = "";
            array[1189] = "";
            array[1190] = "false";
            array[1191] = "";
            array[1192] = "false";
            array[1193] = "";
            array[1194] = "";
            array[1195] = "";
            array[1196] = "";
            array[1197] = "";
            array[1198] = "";
            array[1199] = "InvariantDecimalString";
            // Property number 75

            // Jar
            array[1200] = "Jar";
            array[1201] = "Jar";
            array[1202] = "string";
            array[1203] = "";
            array[1204] = "";
            array[1205] = "";
            array[1206] = "false";
            array[1207] = "";
            array[1208] = "false";
            array[1209] = "";
            array[1210] = "";
            array[1211] = "";
            array[1212] = "";
            array[1213] = "";
            array[1214] = "";
            array[1215] = "Jar";
            // Property number 76

            // Jdbc Driver Class Name
            array[1216] = "JdbcDriverClassName";
            array[1217] = "Jdbc Driver Class Name";
            array[1218] = "string";
            array[1219] = "";
            array[1220] = "";
            array[1221] = "";
            array[1222] = "false";
            array[1223] = "";
            array[1224] = "false";
            array[1225] = "";
            array[1226] = "";
            array[1227] = "";
            array[1228] = "";
            array[1229] = "";
            array[1230] = "";
            array[1231] = "JdbcDriverClassName";
            // Property number 77

            // Jdbc URL
            array[1232] = "JdbcURL";
            array[1233] = "Jdbc URL";
            array[1234] = "string";
            array[1235] = "";
            array[1236] = "";
            array[1237] = "";
            array[1238] = "false";
            array[1239] = "";
            array[1240] = "false";
            array[1241] = "";
            array[1242] = "";
            array[1243] = "";
            array[1244] = "";
            array[1245] = "";
            array[1246] = "";
            array[1247] = "JdbcURL";
            // Property number 78

            // Log Prefix
            array[1248] = "LogPrefix";
            array[1249] = "Log Prefix";
            array[1250] = "string";
            array[1251] = "";
            array[1252] = "";
            array[1253] = "";
            array[1254] = "false";
            array[1255] = "Logging";
            array[1256] = "false";
            array[1257] = "";
            // LogPrefix holds 20 at slot 1258, the highest offset-10 value in Logging, and 30 at
            // slot 1259. It is the only Logging record placed in the third run, away from the
            // other five.
            array[1258] = "20";
            array[1259] = "30";
            array[1260] = "";
            array[1261] = "";
            array[1262] = "";
            array[1263] = "LogPrefix";
            // Property number 79

            // Max Key Column Size
            array[1264] = "MaxKeyColumnSize";
            array[1265] = "Max Key Column Size";
            array[1266] = "string";
            array[1267] = "";
            array[1268] = "";
            array[1269] = "";
            array[1270] = "false";
            array[1271] = "";
            array[1272] = "false";
            array[1273] = "";
            array[1274] = "";
            array[1275] = "";
            array[1276] = "";
            array[1277] = "";
            array[1278] = "";
            array[1279] = "MaxKeyColumnSize";
            // Property number 80

            // Max Precision
            array[1280] = "MaxPrecision";
            array[1281] = "Max Precision";
            array[1282] = "string";
            array[1283] = "";
            array[1284] = "";
            array[1285] = "";
            array[1286] = "false";
            array[1287] = "";
            array[1288] = "false";
            array[1289] = "";
            array[1290] = "";
            array[1291] = "";
            array[1292] = "";
            array[1293] = "";
            array[1294] = "";
            array[1295] = "MaxPrecision";
            // Property number 81

            // Max Threads
            array[1296] = "MaxThreads";
            array[1297] = "Max Threads";
            array[1298] = "string";
            // MaxThreads is typed string with default 5 at slot 1299. Like Verbosity, it keeps its
            // digits as text unless a reader converts them.
            array[1299] = "5";
            array[1300] = "";
            array[1301] = "";
            array[1302] = "false";
            array[1303] = "";
            array[1304] = "false";
            array[1305] = "";
            array[1306] = "";
            array[1307] = "";
            array[1308] = "";
            array[1309] = "";
            array[1310] = "";
            array[1311] = "MaxThreads";
            // Property number 82

            // Metadata Bidi Format Str
            array[1312] = "MetadataBidiFormatStr";
            array[1313] = "Metadata Bidi Format Str";
            array[1314] = "string";
            array[1315] = "";
            array[1316] = "";
            array[1317] = "";
            array[1318] = "false";
            array[1319] = "";
            array[1320] = "false";
            array[1321] = "";
            array[1322] = "";
            array[1323] = "";
            array[1324] = "";
            array[1325] = "";
            array[1326] = "";
            array[1327] = "MetadataBidiFormatStr";
            // Property number 83

            // Minimum Date Time
            array[1328] = "MinimumDateTime";
            array[1329] = "Minimum Date Time";
            array[1330] = "bool";
            // MinimumDateTime is typed bool with an empty default at slot 1331. It is another of
            // the seven bool records whose empty default cannot be passed straight to bool.Parse.
            array[1331] = "";
            array[1332] = "";
            array[1333] = "";
            array[1334] = "false";
            array[1335] = "";
            array[1336] = "false";
            array[1337] = "";
            array[1338] = "";
            array[1339] = "";
            array[1340] = "";
            array[1341] = "";
            array[1342] = "";
            array[1343] = "MinimumDateTime";
            // Property number 84

            // OAuth Encrypt Key
            array[1344] = "OAuthEncryptKey";
            // OAuthEncryptKey is record 84 with its base at 1344 and the only record labelled
            // OAuth. It holds 60 at slot 1354 and 10 at slot 1355. It sets more fields than any
            // other record: a group, the SENSITIVE tag at slot 1353 and a condition at slot 1356.
            array[1345] = "OAuth Encrypt Key";
            array[1346] = "string";
            array[1347] = "";
            array[1348] = "";
            array[1349] = "";
            array[1350] = "false";
            array[1351] = "OAuth";
            array[1352] = "false";
            array[1353] = "SENSITIVE";
            array[1354] = "60";
            array[1355] = "10";
            // The condition lists four values after AuthScheme=, separated by commas. Splitting at
            // the first equals sign gives the key AuthScheme; splitting the rest on commas gives
            // the four values to test against.
            array[1356] = "AuthScheme=OAuth,OAuth2,OAuthJWT,AzureAD";
            array[1357] = "";
            array[1358] = "";
            array[1359] = "OAuthEncryptKey";
            // Property number 85

            // Oda Driver Class
            array[1360] = "OdaDriverClass";
            array[1361] = "Oda Driver Class";
            array[1362] = "string";
            array[1363] = "";
            array[1364] = "";
            array[1365] = "";
            array[1366] = "false";
            array[1367] = "";
            array[1368] = "false";
            array[1369] = "";
            array[1370] = "";
            array[1371] = "";
            array[1372] = "";
            array[1373] = "";
            array[1374] = "";
            array[1375] = "OdaDriverClass";
            // Property number 86

            // Oda Jndi Name
            array[1376] = "OdaJndiName";
            array[1377] = "Oda Jndi Name";
            array[1378] = "string";
            array[1379] = "";
            array[1380] = "";
            array[1381] = "";
            array[1382] = "false";
            array[1383] = "";
            array[1384] = "false";
            array[1385] = "";
            array[1386] = "";
            array[1387] = "";
            array[1388] = "";
            array[1389] = "";
            array[1390] = "";
            array[1391] = "OdaJndiName";
            // Property number 87

            // Oda Password
            array[1392] = "OdaPassword";
            array[1393] = "Oda Password";
            array[1394] = "string";
            array[1395] = "";
            array[1396] = "";
            array[1397] = "";
            array[1398] = "false";
            array[1399] = "";
            array[1400] = "false";
            // OdaPassword carries PASSWORD at slot 1401 with no group label or offset-11 value. A
            // tag at offset 9 therefore does not depend on the record being grouped.
            array[1401] = "PASSWORD";
            array[1402] = "";
            array[1403] = "";
            array[1404] = "";
            array[1405] = "";
            array[1406] = "";
            array[1407] = "OdaPassword";
            // Property number 88

            // Oda Property Config Id
            array[1408] = "OdaPropertyConfigId";
            array[1409] = "Oda Property Config Id";
            array[1410] = "string";
            array[1411] = "";
            array[1412] = "";
            array[1413] = "";
            array[1414] = "false";
            array[1415] = "";
            array[1416] = "false";
            array[1417] = "";
            array[1418] = "";
            array[1419] = "";
            array[1420] = "";
            array[1421] = "";
            array[1422] = "";
            array[1423] = "OdaPropertyConfigId";
            // Property number 89

            // Oda URL
            array[1424] = "OdaURL";
            array[1425] = "Oda URL";
            array[1426] = "string";
            array[1427] = "";
            array[1428] = "";
            array[1429] = "";
            array[1430] = "false";
            array[1431] = "";
            array[1432] = "false";
            array[1433] = "";
            array[1434] = "";
            array[1435] = "";
            array[1436] = "";
            array[1437] = "";
            array[1438] = "";
            array[1439] = "OdaURL";
            // Property number 90

            // Oda User
            array[1440] = "OdaUser";
            array[1441] = "Oda User";
            array[1442] = "string";
            array[1443] = "";
            array[1444] = "";
            array[1445] = "";
            array[1446] = "false";
            array[1447] = "";
            array[1448] = "false";
            array[1449] = "";
            array[1450] = "";
            array[1451] = "";
            array[1452] = "";
            array[1453] = "";
            array[1454] = "";
            array[1455] = "OdaUser";
            // Property number 91

            // OEM Key
            array[1456] = "OEMKey";
            array[1457] = "OEM Key";
            array[1458] = "string";
            array[1459] = "";
            array[1460] = "";
            array[1461] = "";
            array[1462] = "false";
            array[1463] = "";
            array[1464] = "false";
            // OEMKey carries SENSITIVE at slot 1465. It is one of three such records, with
            // OAuthEncryptKey at slot 1353 and PLI at slot 1513.
            array[1465] = "SENSITIVE";
            array[1466] = "";
            array[1467] = "";
            array[1468] = "";
            array[1469] = "";
            array[1470] = "";
            array[1471] = "OEMKey";
            // Property number 92

            // Offline
            array[1472] = "Offline";
            array[1473] = "Offline";
            array[1474] = "bool";
            array[1475] = "false";
            array[1476] = "";
            array[1477] = "";
            array[1478] = "false";
            array[1479] = "Caching";
            array[1480] = "false";
            array[1481] = "";
            // Offline is labelled Caching at slot 1479 and holds 16 at slot 1482. Its place at
            // record 92 comes from the alphabet, far from the other Caching records.
            array[1482] = "16";
            array[1483] = "40";
            array[1484] = "";
            array[1485] = "";
            array[1486] = "";
            array[1487] = "Offline";
            // Property number 93

            // Password
            array[1488] = "Password";
            array[1489] = "Password";
            array[1490] = "string";
            array[1491] = "";
            array[1492] = "";
            array[1493] = "";
            array[1494] = "false";
            array[1495] = "";
            array[1496] = "false";
            // Password is one of three records tagged PASSWORD at offset 9, with OdaPassword at
            // slot 1401 and PWD at slot 1593. The other three tagged records use SENSITIVE
            // instead.
            array[1497] = "PASSWORD";
            array[1498] = "";
            array[1499] = "";
            array[1500] = "";
            array[1501] = "";
            array[1502] = "";
            array[1503] = "Password";
            // Property number 94

            // PLI
            array[1504] = "PLI";
            array[1505] = "PLI";
            array[1506] = "string";
            array[1507] = "";
            array[1508] = "";
            array[1509] = "";
            array[1510] = "false";
            array[1511] = "";
            array[1512] = "false";
            array[1513] = "SENSITIVE";
            array[1514] = "";
            array[1515] = "";
            array[1516] = "";
            array[1517] = "";
            array[1518] = "";
            array[1519] = "PLI";
            // Property number 95

            // Preferred Date Formats
            array[1520] = "PreferredDateFormats";
            array[1521] = "Preferred Date Formats";
            array[1522] = "string";
            array[1523] = "";
            array[1524] = "";
            array[1525] = "";
            array[1526] = "false";
            array[1527] = "";
            array[1528] = "false";
            array[1529] = "";
            array[1530] = "";
            array[1531] = "";
            array[1532] = "";
            array[1533] = "";
            array[1534] = "";
            array[1535] = "PreferredDateFormats";
            // Property number 96

            // Preload Data Location
            array[1536] = "PreloadDataLocation";
            array[1537] = "Preload Data Location";
            array[1538] = "string";
            array[1539] = "";
            array[1540] = "";
            array[1541] = "";
            array[1542] = "false";
            array[1543] = "";
            array[1544] = "false";
            array[1545] = "";
            array[1546] = "";
            array[1547] = "";
            array[1548] = "";
            array[1549] = "";
            // PreloadDataLocation has FILESELECTOR at slot 1550 but no group label at slot 1543.
            // It is the third FILESELECTOR record, after DataSource and Logfile.
            array[1550] = "FILESELECTOR";
            array[1551] = "PreloadDataLocation";
            // Property number 97

            // Prompt
            array[1552] = "Prompt";
            array[1553] = "Prompt";
            array[1554] = "string";
            array[1555] = "";
            array[1556] = "";
            array[1557] = "";
            array[1558] = "false";
            array[1559] = "";
            array[1560] = "false";
            array[1561] = "";
            array[1562] = "";
            array[1563] = "";
            array[1564] = "";
            array[1565] = "";
            array[1566] = "";
            array[1567] = "Prompt";
            // Property number 98

            // Provider Permissions
            array[1568] = "ProviderPermissions";
            array[1569] = "Provider Permissions";
            array[1570] = "string";
            // ProviderPermissions defaults to the word All at slot 1571 and is typed string. This
            // is one of the few defaults that is neither numeric nor a bool spelling.
            array[1571] = "All";
            array[1572] = "";
            array[1573] = "";
            array[1574] = "false";
            array[1575] = "";
            array[1576] = "false";
            array[1577] = "";
            array[1578] = "";
            array[1579] = "";
            array[1580] = "";
            array[1581] = "";
            array[1582] = "";
            array[1583] = "ProviderPermissions";
            // Property number 99

            // PWD
            array[1584] = "PWD";
            array[1585] = "PWD";
            array[1586] = "string";
            array[1587] = "";
            array[1588] = "";
            array[1589] = "";
            array[1590] = "false";
            array[1591] = "";
            array[1592] = "false";
            array[1593] = "PASSWORD";
            array[1594] = "";
            array[1595] = "";
            array[1596] = "";
            array[1597] = "";
            array[1598] = "";
            array[1599] = "PWD";
            // Property number 100

            // Query
            array[1600] = "Query";
            array[1601] = "Query";
            array[1602] = "string";
            array[1603] = "";
            array[1604] = "";
            array[1605] = "";
            array[1606] = "false";
            array[1607] = "Spark";
            array[1608] = "false";
            array[1609] = "";
            // Query is the second member of the group opened by DbTable, holding 2 at slot 1610
            // and 51 at slot 1611. FetchSize, which holds 3, sits earlier in the array at record
            // 68.
            array[1610] = "2";
            array[1611] = "51";
            array[1612] = "";
            array[1613] = "";
            array[1614] = "";
            array[1615] = "Query";
            // Property number 101

            // Query Cache
            array[1616] = "QueryCache";
            array[1617] = "Query Cache";
            array[1618] = "string";
            array[1619] = "";
            array[1620] = "";
            array[1621] = "";
            array[1622] = "false";
            array[1623] = "Caching";
            array[1624] = "false";
            array[1625] = "";
            // QueryCache holds 57 at slot 1626 and 40 at slot 1627. Its offset-10 value comes
            // between CacheTransactionSize's 56 at slot 618 and ReplicateIgnoreDeletedErrors' 58
            // at slot 1690.
            array[1626] = "57";
            array[1627] = "40";
            array[1628] = "";
            array[1629] = "";
            array[1630] = "";
            array[1631] = "QueryCache";
            // Property number 102

            // Remarks Reporting
            array[1632] = "RemarksReporting";
            array[1633] = "Remarks Reporting";
            array[1634] = "string";
            array[1635] = "";
            array[1636] = "";
            array[1637] = "";
            array[1638] = "false";
            array[1639] = "";
            array[1640] = "false";
            array[1641] = "";
            array[1642] = "";
            array[1643] = "";
            array[1644] = "";
            array[1645] = "";
            array[1646] = "";
            array[1647] = "RemarksReporting";
            // Property number 103

            // Replace Invalid Dates With Null
            array[1648] = "ReplaceInvalidDatesWithNull";
            array[1649] = "Replace Invalid Dates With Null";
            array[1650] = "bool";
            array[1651] = "false";
            array[1652] = "";
            array[1653] = "";
            array[1654] = "false";
            array[1655] = "";
            array[1656] = "false";
            array[1657] = "";
            array[1658] = "";
            array[1659] = "";
            array[1660] = "";
            array[1661] = "";
            array[1662] = "";
            array[1663] = "ReplaceInvalidDatesWithNull";
            // Property number 104

            // Replace Invalid Types With Null
            array[1664] = "ReplaceInvalidTypesWithNull";
            array[1665] = "Replace Invalid Types With Null";
            array[1666] = "bool";
            array[1667] = "false";
            array[1668] = "";
            array[1669] = "";
            array[1670] = "false";
            array[1671] = "";
            array[1672] = "false";
            array[1673] = "";
            array[1674] = "";
            array[1675] = "";
            array[1676] = "";
            array[1677] = "";
            array[1678] = "";
            array[1679] = "ReplaceInvalidTypesWithNull";
            // Property number 105

            // Replicate Ignore Deleted Errors
            array[1680] = "ReplicateIgnoreDeletedErrors";
            array[1681] = "Replicate Ignore Deleted Errors";
            array[1682] = "bool";
            array[1683] = "false";
            array[1684] = "";
            array[1685] = "";
            array[1686] = "false";
            array[1687] = "Caching";
            array[1688] = "false";
            array[1689] = "";
            array[1690] = "58";
            array[1691] = "40";
            array[1692] = "";
            array[1693] = "";
            array[1694] = "";
            array[1695] = "ReplicateIgnoreDeletedErrors";
            // Property number 106

            // Replicate Interval
            array[1696] = "ReplicateInterval";
            array[1697] = "Replicate Interval";
            array[1698] = "string";
            array[1699] = "";
            array[1700] = "";
            array[1701] = "";
            array[1702] = "false";
            array[1703] = "Caching";
            array[1704] = "false";
            array[1705] = "";
            array[1706] = "59";
            array[1707] = "40";
            array[1708] = "";
            array[1709] = "";
            array[1710] = "";
            array[1711] = "ReplicateInterval";
            // Property number 107

            // Replicate Start Date
            array[1712] = "ReplicateStartDate";
            array[1713] = "Replicate Start Date";
            array[1714] = "string";
            array[1715] = "";
            array[1716] = "";
            array[1717] = "";
            array[1718] = "false";
            array[1719] = "Caching";
            array[1720] = "false";
            array[1721] = "";
            // ReplicateStartDate holds 60 at slot 1722, the highest offset-10 value in Caching.
            // The three Replicate records at 105 to 107 hold 58, 59 and 60, which happen to match
            // their array order.
            array[1722] = "60";
            array[1723] = "40";
            array[1724] = "";
            array[1725] = "";
            array[1726] = "";
            array[1727] = "ReplicateStartDate";
            // Property number 108

            // Report Metadata Exceptions
            array[1728] = "ReportMetadataExceptions";
            array[1729] = "Report Metadata Exceptions";
            array[1730] = "bool";
            array[1731] = "False";
            array[1732] = "";
            array[1733] = "";
            array[1734] = "false";
            array[1735] = "";
            array[1736] = "false";
            array[1737] = "";
            array[1738] = "";
            array[1739] = "";
            array[1740] = "";
            array[1741] = "";
            array[1742] = "";
            array[1743] = "ReportMetadataExceptions";
            // Property number 109

            // Return Catalog
            array[1744] = "ReturnCatalog";
            array[1745] = "Return Catalog";
            array[1746] = "bool";
            array[1747] = "";
            array[1748] = "";
            array[1749] = "";
            array[1750] = "false";
            array[1751] = "";
            array[1752] = "false";
            array[1753] = "";
            array[1754] = "";
            array[1755] = "";
            array[1756] = "";
            array[1757] = "";
            array[1758] = "";
            array[1759] = "ReturnCatalog";
            // Property number 110

            // Return Schema
            array[1760] = "ReturnSchema";
            array[1761] = "Return Schema";
            array[1762] = "bool";
            array[1763] = "";
            array[1764] = "";
            array[1765] = "";
            array[1766] = "false";
            array[1767] = "";
            array[1768] = "false";
            array[1769] = "";
            array[1770] = "";
            array[1771] = "";
            array[1772] = "";
            array[1773] = "";
            array[1774] = "";
            array[1775] = "ReturnSchema";
            // Property number 111

            // Return Views As Tables
            array[1776] = "ReturnViewsAsTables";
            array[1777] = "Return Views As Tables";
            array[1778] = "string";
            array[1779] = "";
            array[1780] = "";
            array[1781] = "";
            array[1782] = "false";
            array[1783] = "";
            array[1784] = "false";
            array[1785] = "";
            array[1786] = "";
            array[1787] = "";
            array[1788] = "";
            array[1789] = "";
            array[1790] = "";
            array[1791] = "ReturnViewsAsTables";
            // Property number 112

            // Schema Cache Duration
            array[1792] = "SchemaCacheDuration";
            array[1793] = "Schema Cache Duration";
            array[1794] = "string";
            // SchemaCacheDuration is typed string with default 3600 at slot 1795. Like
            // CacheCommandTimeout, its digits stay text because offset 2 says string.
            array[1795] = "3600";
            array[1796] = "";
            array[1797] = "";
            array[1798] = "false";
            array[1799] = "";
            array[1800] = "false";
            array[1801] = "";
            array[1802] = "";
            array[1803] = "";
            array[1804] = "";
            array[1805] = "";
            array[1806] = "";
            array[1807] = "SchemaCacheDuration";
            // Property number 113

            // Select Method
            array[1808] = "SelectMethod";
            array[1809] = "Select Method";
            array[1810] = "string";
            array[1811] = "";
            array[1812] = "";
            array[1813] = "";
            array[1814] = "false";
            array[1815] = "";
            array[1816] = "false";
            array[1817] = "";
            array[1818] = "";
            array[1819] = "";
            array[1820] = "";
            array[1821] = "";
            array[1822] = "";
            array[1823] = "SelectMethod";
            // Property number 114

            // Set Big String Try Clob
            array[1824] = "SetBigStringTryClob";
            array[1825] = "Set Big String Try Clob";
            array[1826] = "bool";
            array[1827] = "";
            array[1828] = "";
            array[1829] = "";
            array[1830] = "false";
            array[1831] = "";
            array[1832] = "false";
            array[1833] = "";
            array[1834] = "";
            array[1835] = "";
            array[1836] = "";
            array[1837] = "";
            array[1838] = "";
            array[1839] = "SetBigStringTryClob";
            // Property number 115

            // SSL Cert
            array[1840] = "SSLCert";
            array[1841] = "SSL Cert";
            array[1842] = "string";
            array[1843] = "";
            array[1844] = "";
            array[1845] = "";
            array[1846] = "false";
            array[1847] = "";
            array[1848] = "false";
            array[1849] = "";
            array[1850] = "";
            array[1851] = "";
            array[1852] = "";
            array[1853] = "";
            // SSLCert holds the only MULTILINE tag, at slot 1854, and it has no group label or
            // condition.
            array[1854] = "MULTILINE";
            array[1855] = "SSLCert";
            // Property number 116

            // Support Access Linked Mode
            array[1856] = "SupportAccessLinkedMode";
            array[1857] = "Support Access Linked Mode";
            array[1858] = "bool";
            // SupportAccessLinkedMode defaults to True at slot 1859. SupportNativeDataType and the
            // two Supports records after it default to False, all with a capital letter.
            array[1859] = "True";
            array[1860] = "";
            array[1861] = "";
            array[1862] = "false";
            array[1863] = "";
            array[1864] = "false";
            array[1865] = "";
            array[1866] = "";
            array[1867] = "";
            array[1868] = "";
            array[1869] = "";
            array[1870] = "";
            array[1871] = "SupportAccessLinkedMode";
            // Property number 117

            // Support Native Data Type
            array[1872] = "SupportNativeDataType";
            array[1873] = "Support Native Data Type";
            array[1874] = "bool";
            array[1875] = "False";
            array[1876] = "";
            array[1877] = "";
            array[1878] = "false";
            array[1879] = "";
            array[1880] = "false";
            array[1881] = "";
            array[1882] = "";
            array[1883] = "";
            array[1884] = "";
            array[1885] = "";
            array[1886] = "";
            array[1887] = "SupportNativeDataType";
            // Property number 118

            // Supports Catalogs In Table Definitions
            array[1888] = "SupportsCatalogsInTableDefinitions";
            array[1889] = "Supports Catalogs In Table Definitions";
            array[1890] = "bool";
            array[1891] = "False";
            array[1892] = "";
            array[1893] = "";
            array[1894] = "false";
            array[1895] = "";
            array[1896] = "false";
            array[1897] = "";
            array[1898] = "";
            array[1899] = "";
            array[1900] = "";
            array[1901] = "";
            array[1902] = "";
            array[1903] = "SupportsCatalogsInTableDefinitions";
            // Property number 119

            // Supports Schemas In Table Definitions
            array[1904] = "SupportsSchemasInTableDefinitions";
            array[1905] = "Supports Schemas In Table Definitions";
            array[1906] = "bool";
            array[1907] = "False";
            array[1908] = "";
            array[1909] = "";
            array[1910] = "false";
            array[1911] = "";
            array[1912] = "false";
            array[1913] = "";
            array[1914] = "";
            array[1915] = "";
            array[1916] = "";
            array[1917] = "";
            array[1918] = "";
            array[1919] = "SupportsSchemasInTableDefinitions";
            // Property number 120

            // Throws Key Not Found
            array[1920] = "ThrowsKeyNotFound";
            array[1921] = "Throws Key Not Found";
            array[1922] = "bool";
            array[1923] = "";
            array[1924] = "";
            array[1925] = "";
            array[1926] = "false";
            array[1927] = "";
            array[1928] = "false";
            array[1929] = "";
            array[1930] = "";
            array[1931] = "";
            array[1932] = "";
            array[1933] = "";
            array[1934] = "";
            array[1935] = "ThrowsKeyNotFound";
            // Property number 121

            // Time String Format
            array[1936] = "TimeStringFormat";
            array[1937] = "Time String Format";
            array[1938] = "string";
            array[1939] = "";
            array[1940] = "";
            array[1941] = "";
            array[1942] = "false";
            array[1943] = "";
            array[1944] = "false";
            array[1945] = "";
            array[1946] = "";
            array[1947] = "";
            array[1948] = "";
            array[1949] = "";
            array[1950] = "";
            array[1951] = "TimeStringFormat";
            // Property number 122

            // Transaction As Batch
            array[1952] = "TransactionAsBatch";
            array[1953] = "Transaction As Batch";
            array[1954] = "bool";
            array[1955] = "false";
            array[1956] = "";
            array[1957] = "";
            array[1958] = "false";
            array[1959] = "";
            array[1960] = "false";
            array[1961] = "";
            array[1962] = "";
            array[1963] = "";
            array[1964] = "";
            array[1965] = "";
            array[1966] = "";
            array[1967] = "TransactionAsBatch";
            // Property number 123

            // UID
            array[1968] = "UID";
            // UID is record 123 with its base at 1968. It is a separate key from User at record
            // 127 and Username at record 128, so each needs its own lookup.
            array[1969] = "UID";
            array[1970] = "string";
            array[1971] = "";
            array[1972] = "";
            array[1973] = "";
            array[1974] = "false";
            array[1975] = "";
            array[1976] = "false";
            array[1977] = "";
            array[1978] = "";
            array[1979] = "";
            array[1980] = "";
            array[1981] = "";
            array[1982] = "";
            array[1983] = "UID";
            // Property number 124

            // URL
            array[1984] = "URL";
            array[1985] = "URL";
            array[1986] = "string";
            array[1987] = "";
            array[1988] = "";
            array[1989] = "";
            array[1990] = "false";
            array[1991] = "";
            array[1992] = "false";
            array[1993] = "";
            array[1994] = "";
            array[1995] = "";
            array[1996] = "";
            array[1997] = "";
            array[1998] = "";
            array[1999] = "URL";
            // Property number 125

            // Use Cache In Access Linked Mode
            array[2000] = "UseCacheInAccessLinkedMode";
            array[2001] = "Use Cache In Access Linked Mode";
            array[2002] = "string";
            array[2003] = "";
            array[2004] = "";
            array[2005] = "";
            array[2006] = "false";
            array[2007] = "";
            array[2008] = "false";
            array[2009] = "";
            array[2010] = "";
            array[2011] = "";
            array[2012] = "";
            array[2013] = "";
            array[2014] = "";
            array[2015] = "UseCacheInAccessLinkedMode";
            // Property number 126

            // Use Internal Security API
            array[2016] = "UseInternalSecurityAPI";
            array[2017] = "Use Internal Security API";
            array[2018] = "bool";
            array[2019] = "";
            array[2020] = "";
            array[2021] = "";
            array[2022] = "false";
            array[2023] = "";
            array[2024] = "false";
            array[2025] = "";
            array[2026] = "";
            array[2027] = "";
            array[2028] = "";
            array[2029] = "";
            array[2030] = "";
            array[2031] = "UseInternalSecurityAPI";
            // Property number 127

            // User
            array[2032] = "User";
            // User is a prefix of Username, the next record. A lookup by key must compare whole
            // strings, or a search for User could stop at Username or the reverse.
            array[2033] = "User";
            array[2034] = "string";
            array[2035] = "";
            array[2036] = "";
            array[2037] = "";
            array[2038] = "false";
            array[2039] = "";
            array[2040] = "false";
            array[2041] = "";
            array[2042] = "";
            array[2043] = "";
            array[2044] = "";
            array[2045] = "";
            array[2046] = "";
            array[2047] = "User";
            // Property number 128

            // Username
            array[2048] = "Username";
            array[2049] = "Username";
            array[2050] = "string";
            array[2051] = "";
            array[2052] = "";
            array[2053] = "";
            array[2054] = "false";
            array[2055] = "";
            array[2056] = "false";
            array[2057] = "";
            array[2058] = "";
            array[2059] = "";
            array[2060] = "";
            array[2061] = "";
            array[2062] = "";
            array[2063] = "Username";
            // Property number 129

            // Validate Stored Procedure Parameters
            array[2064] = "ValidateStoredProcedureParameters";
            array[2065] = "Validate Stored Procedure Parameters";
            array[2066] = "string";
            // ValidateStoredProcedureParameters is typed string with the text False at slot 2067.
            // It is the last record, number 129, with its base at 16*129 = 2064.
            array[2067] = "False";
            array[2068] = "";
            array[2069] = "";
            array[2070] = "false";
            array[2071] = "";
            array[2072] = "false";
            array[2073] = "";
            array[2074] = "";
            array[2075] = "";
            array[2076] = "";
            array[2077] = "";
            array[2078] = "";
            // Slot 2079 is offset 15 of record 129 (2064 + 15) and the last index of the 2080-slot
            // array. A new record would start at 2080 and needs the allocation grown to 2096.
            array[2079] = "ValidateStoredProcedureParameters";
            // Returns the array just built. The caller reads record k's key at 16*k, so 130 keys
            // sit at slots 0, 16, 32 and so on up to 2064.
            return array;
        }
    }
}
