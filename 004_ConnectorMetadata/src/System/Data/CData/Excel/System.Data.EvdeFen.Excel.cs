/*
 * Holds the Excel provider's connection settings as typed properties that a property grid can
 * list, describe and edit. Each property keeps its current value in a private backing field. Its
 * setter first writes that field and then calls SetValue with a key string and the new value, and
 * the getter reads only the field. Component-model attributes give the grid a category, a display
 * name, a description and a default, and some properties also get a type converter, a
 * CandidateValue list or a custom UITypeEditor. No setter validates, trims or normalizes what it
 * receives.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data.Common;
using System.Drawing.Design;
using System.Management;
using System.Windows.Forms;

namespace System.Data.CData.Excel
{
    public partial class ExcelConnectionStringBuilder : System.Data.Common.DbConnectionStringBuilder
    {
        /// <summary>
        /// RefreshProperties.All tells a property grid to re-query every property after this one
        /// changes, and every property in this class carries it. DefaultValue(false) only tells
        /// designers which value counts as unchanged, for bold display, Reset and serialization.
        /// The attribute does not itself assign _IgnoreCalcError.
        /// </summary>
        [System.ComponentModel.Description("Indicates whether to ignore errors that occurred during the calculation.")]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.DisplayName("Ignore Calc Error")]
        [System.ComponentModel.Category("Data")]
        [System.ComponentModel.DefaultValue(false)]
        public bool IgnoreCalcError
        {
            get
            {
                // The getter reads only the backing field, so it returns whatever the setter last
                // wrote, even if SetValue records the value differently.
                return this._IgnoreCalcError;
            }
            set
            {
                // The field is written before SetValue runs. If SetValue throws, the getter
                // already returns the new value even though the call did not complete.
                this._IgnoreCalcError = value;
                // The key string passed here is exactly the DisplayName text. That pairing holds
                // for every setter in this class, so renaming one without the other leaves them
                // differing.
                this.SetValue("Ignore Calc Error", value);
            }
        }
        /// <summary>
        /// Like the other bool settings, this value is held in a bool field, so unlike the string
        /// settings it cannot be null. DefaultValue(false) makes true show as a change in a grid.
        /// </summary>
        [System.ComponentModel.DisplayName("Include Dropbox Team Resources")]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Description("Indicates if you want to include Dropbox team files and folders.")]
        [System.ComponentModel.Category("")]
        public bool IncludeDropboxTeamResources
        {
            get
            {
                return this._IncludeDropboxTeamResources;
            }
            set
            {
                this._IncludeDropboxTeamResources = value;
                this.SetValue("Include Dropbox Team Resources", value);
            }
        }
        /// <summary>
        /// ExcelConnectionStringBuilderConverter is attached as the type converter, next to a
        /// CandidateValue list of three comma-separated names. The setter does not compare the
        /// value against that list, so "Refresh" in mixed case or "ON" is stored and passed to
        /// SetValue exactly as given.
        /// </summary>
        [System.ComponentModel.TypeConverterAttribute(typeof(ExcelConnectionStringBuilderConverter))]
        [CandidateValue("OFF,GETANDREFRESH,REFRESH")]
        [System.ComponentModel.DefaultValue("OFF")]
        [System.ComponentModel.Description("Set this property to initiate the process to obtain or refresh the OAuth access token when you connect.")]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.DisplayName("Initiate OAuth")]
        [System.ComponentModel.Category("OAuth")]
        public string InitiateOAuth
        {
            get
            {
                return this._InitiateOAuth;
            }
            set
            {
                this._InitiateOAuth = value;
                // The same string, null included, goes to SetValue under the key "Initiate OAuth".
                // Nothing maps it to one of the candidate names first.
                this.SetValue("Initiate OAuth", value);
            }
        }
        /// <summary>
        /// Holds a file path as plain text. The setter does not check that the file exists, and it
        /// does not resolve a relative path against any folder.
        /// </summary>
        [System.ComponentModel.DisplayName("Kerberos Keytab File")]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.Category("Kerberos")]
        [System.ComponentModel.Description("The Keytab file containing your pairs of Kerberos principals and encrypted keys.")]
        [System.ComponentModel.DefaultValue("")]
        public string KerberosKeytabFile
        {
            get
            {
                return this._KerberosKeytabFile;
            }
            set
            {
                this._KerberosKeytabFile = value;
                this.SetValue("Kerberos Keytab File", value);
            }
        }
        /// <summary>
        /// FolderSelector is registered as the UITypeEditor, so a grid offers that editor for this
        /// value. The default text keeps the %APPDATA% token unexpanded. The setter stores whatever
        /// string it receives, whether expanded or not.
        /// </summary>
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.Editor(typeof(FolderSelector), typeof(System.Drawing.Design.UITypeEditor))]
        [System.ComponentModel.DisplayName("Location")]
        [System.ComponentModel.DefaultValue("%APPDATA%\\CData\\Excel Data Provider\\Schema")]
        [System.ComponentModel.Description("A path to the directory that contains the schema files defining tables, views, and stored procedures.")]
        [System.ComponentModel.Category("Schema")]
        public string Location
        {
            get
            {
                return this._Location;
            }
            set
            {
                this._Location = value;
                // The path goes to SetValue unchanged, so a trailing backslash or forward slashes
                // stay as the caller wrote them.
                this.SetValue("Location", value);
            }
        }
        /// <summary>
        /// FileSelector is the grid editor here, while Location uses FolderSelector. This value is
        /// one file path, not a directory.
        /// </summary>
        [System.ComponentModel.Editor(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor))]
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Category("Logging")]
        [System.ComponentModel.Description("A filepath which designates the name and location of the log file.")]
        [System.ComponentModel.DisplayName("Logfile")]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        public string Logfile
        {
            get
            {
                return this._Logfile;
            }
            set
            {
                this._Logfile = value;
                // The text goes to SetValue as given. Setting it to null stores null in _Logfile
                // as well.
                this.SetValue("Logfile", value);
            }
        }
        /// <summary>
        /// A free-form string that this class passes on as typed, with no splitting on separators
        /// and no trimming.
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Description("Core modules to be included in the log file.")]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.Category("Logging")]
        [System.ComponentModel.DisplayName("Log Modules")]
        public string LogModules
        {
            get
            {
                return this._LogModules;
            }
            set
            {
                this._LogModules = value;
                this.SetValue("Log Modules", value);
            }
        }
        /// <summary>
        /// An int with DefaultValue(-1). The setter has no range check, so negative, zero and very
        /// large counts are all stored unchanged.
        /// </summary>
        [System.ComponentModel.DisplayName("Max Log File Count")]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.DefaultValue(-1)]
        [System.ComponentModel.Description("A string specifying the maximum file count of log files.")]
        [System.ComponentModel.Category("Logging")]
        public int MaxLogFileCount
        {
            get
            {
                return this._MaxLogFileCount;
            }
            set
            {
                this._MaxLogFileCount = value;
                // A setting of 5 puts 5 in _MaxLogFileCount and passes 5 under the key "Max Log
                // File Count".
                this.SetValue("Max Log File Count", value);
            }
        }
        /// <summary>
        /// Typed as string, not as a number, so a size written with its unit, such as "100MB" or
        /// "10 MB", stays text. This setter does not parse the size.
        /// </summary>
        [System.ComponentModel.DisplayName("Max Log File Size")]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.DefaultValue("100MB")]
        [System.ComponentModel.Description("A string specifying the maximum size in bytes for a log file (for example, 10 MB).")]
        [System.ComponentModel.Category("Logging")]
        public string MaxLogFileSize
        {
            get
            {
                return this._MaxLogFileSize;
            }
            set
            {
                this._MaxLogFileSize = value;
                this.SetValue("Max Log File Size", value);
            }
        }
        /// <summary>
        /// Stored as int. Setting 500 puts 500 in _MaxRows and sends 500 under the key "Max Rows".
        /// No converter or editor is attached beyond the default handling of int.
        /// </summary>
        [System.ComponentModel.DefaultValue(-1)]
        [System.ComponentModel.Category("")]
        [System.ComponentModel.DisplayName("Max Rows")]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.Description("Limits the number of rows returned rows when no aggregation or group by is used in the query. This helps avoid performance issues at design time.")]
        public int MaxRows
        {
            get
            {
                return this._MaxRows;
            }
            set
            {
                this._MaxRows = value;
                this.SetValue("Max Rows", value);
            }
        }
        /// <summary>
        /// Shares the "AWS Authentication" category with MFAToken and Password, so a grid sorted by
        /// category shows them together. The setter follows the same field-then-SetValue order as
        /// the rest of the class.
        /// </summary>
        [System.ComponentModel.DisplayName("MFA Serial Number")]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [MyBrowsable]
        [System.ComponentModel.Description("The serial number of the MFA device if one is being used.")]
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Category("AWS Authentication")]
        public string MFASerialNumber
        {
            get
            {
                return this._MFASerialNumber;
            }
            set
            {
                this._MFASerialNumber = value;
                this.SetValue("MFA Serial Number", value);
            }
        }
        /// <summary>
        /// The value is only stored and forwarded. A token set earlier stays in the field until
        /// this property is set again, because nothing here clears it.
        /// </summary>
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [MyBrowsable]
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Category("AWS Authentication")]
        [System.ComponentModel.Description("The temporary token available from your MFA device.")]
        [System.ComponentModel.DisplayName("MFA Token")]
        public string MFAToken
        {
            get
            {
                return this._MFAToken;
            }
            set
            {
                this._MFAToken = value;
                this.SetValue("MFA Token", value);
            }
        }
        /// <summary>
        /// The default text is the first of the two candidate names. A grid compares the current
        /// value with DefaultValue using string equality, so "readasnull" in another casing counts
        /// as changed from the default.
        /// </summary>
        [System.ComponentModel.TypeConverterAttribute(typeof(ExcelConnectionStringBuilderConverter))]
        [CandidateValue("ReadAsNull,ReadAsEmpty")]
        [System.ComponentModel.DefaultValue("ReadAsNull")]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.Description("Indicates whether to read empty cells as null or as empty.")]
        [System.ComponentModel.Category("Data")]
        [System.ComponentModel.DisplayName("Null Value Mode")]
        public string NullValueMode
        {
            get
            {
                return this._NullValueMode;
            }
            set
            {
                this._NullValueMode = value;
                this.SetValue("Null Value Mode", value);
            }
        }
        /// <summary>
        /// The comma-separated list is held as one string and is not split here. "NA, N/A" is
        /// stored with its space intact and reaches SetValue that way.
        /// </summary>
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.DisplayName("Null Values")]
        [System.ComponentModel.Category("Data")]
        [System.ComponentModel.Description("A comma separated list which will be replaced with nulls if there are found in the CSV file.")]
        public string NullValues
        {
            get
            {
                return this._NullValues;
            }
            set
            {
                this._NullValues = value;
                this.SetValue("Null Values", value);
            }
        }
        /// <summary>
        /// The setter stores the token as given, including null. It checks neither format nor
        /// expiry. The related lifetime and creation-time values are separate string properties,
        /// OAuthExpiresIn and OAuthTokenTimestamp.
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.Description("The access token for connecting using OAuth.")]
        [System.ComponentModel.DisplayName("OAuth Access Token")]
        [System.ComponentModel.Category("OAuth")]
        public string OAuthAccessToken
        {
            get
            {
                return this._OAuthAccessToken;
            }
            set
            {
                this._OAuthAccessToken = value;
                this.SetValue("OAuth Access Token", value);
            }
        }
        /// <summary>
        /// Kept next to OAuthAccessToken in the "OAuth" category but set on its own. Changing
        /// either one does not clear or update the other.
        /// </summary>
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Category("OAuth")]
        [System.ComponentModel.DisplayName("OAuth Access Token Secret")]
        [System.ComponentModel.Description("The OAuth access token secret for connecting using OAuth.")]
        public string OAuthAccessTokenSecret
        {
            get
            {
                return this._OAuthAccessTokenSecret;
            }
            set
            {
                this._OAuthAccessTokenSecret = value;
                this.SetValue("OAuth Access Token Secret", value);
            }
        }
        /// <summary>
        /// URL strings are stored without parsing, so this setter neither catches a malformed
        /// address nor changes a trailing slash.
        /// </summary>
        [System.ComponentModel.Category("OAuth")]
        [System.ComponentModel.DisplayName("OAuth Access Token URL")]
        [System.ComponentModel.Description("The URL to retrieve the OAuth access token from.")]
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        public string OAuthAccessTokenURL
        {
            get
            {
                return this._OAuthAccessTokenURL;
            }
            set
            {
                this._OAuthAccessTokenURL = value;
                this.SetValue("OAuth Access Token URL", value);
            }
        }
        /// <summary>
        /// Like the other URL settings, this property has no UITypeEditor, so a grid edits it as a
        /// plain single-line string.
        /// </summary>
        [System.ComponentModel.Description("The authorization URL for the OAuth service.")]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.DisplayName("OAuth Authorization URL")]
        [System.ComponentModel.Category("OAuth")]
        public string OAuthAuthorizationURL
        {
            get
            {
                return this._OAuthAuthorizationURL;
            }
            set
            {
                this._OAuthAuthorizationURL = value;
                this.SetValue("OAuth Authorization URL", value);
            }
        }
        /// <summary>
        /// The client id is forwarded as given. Leading or trailing spaces pasted into a grid stay
        /// part of the stored value.
        /// </summary>
        [System.ComponentModel.DisplayName("OAuth Client Id")]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Description("The client ID assigned when you register your application with an OAuth authorization server.")]
        [System.ComponentModel.Category("OAuth")]
        public string OAuthClientId
        {
            get
            {
                return this._OAuthClientId;
            }
            set
            {
                this._OAuthClientId = value;
                this.SetValue("OAuth Client Id", value);
            }
        }
        /// <summary>
        /// Unlike Password and OAuthJWTCertPassword, this property has no PasswordPropertyText
        /// attribute, so a grid does not mask it when it is shown.
        /// </summary>
        [System.ComponentModel.Category("OAuth")]
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Description("The client secret assigned when you register your application with an OAuth authorization server.")]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.DisplayName("OAuth Client Secret")]
        public string OAuthClientSecret
        {
            get
            {
                return this._OAuthClientSecret;
            }
            set
            {
                this._OAuthClientSecret = value;
                this.SetValue("OAuth Client Secret", value);
            }
        }
        /// <summary>
        /// The lifetime is held as a string, not an int. "3600" is stored as four characters, and
        /// text such as "1h" is also accepted because no conversion is attempted.
        /// </summary>
        [System.ComponentModel.DisplayName("OAuth Expires In")]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Description("The lifetime in seconds of the OAuth AccessToken.")]
        [System.ComponentModel.Category("OAuth")]
        public string OAuthExpiresIn
        {
            get
            {
                return this._OAuthExpiresIn;
            }
            set
            {
                this._OAuthExpiresIn = value;
                this.SetValue("OAuth Expires In", value);
            }
        }
        /// <summary>
        /// The three candidate names are upper case, and CODE, the first, is also the default. The
        /// setter stores any other casing or name unchanged.
        /// </summary>
        [System.ComponentModel.DisplayName("OAuth Grant Type")]
        [System.ComponentModel.TypeConverterAttribute(typeof(ExcelConnectionStringBuilderConverter))]
        [System.ComponentModel.Category("OAuth")]
        [System.ComponentModel.DefaultValue("CODE")]
        [System.ComponentModel.Description("The grant type for the OAuth flow.")]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [CandidateValue("CODE,CLIENT,PASSWORD")]
        public string OAuthGrantType
        {
            get
            {
                return this._OAuthGrantType;
            }
            set
            {
                this._OAuthGrantType = value;
                this.SetValue("OAuth Grant Type", value);
            }
        }
        /// <summary>
        /// DefaultValue(true) makes true the reset value in a grid, so setting false shows as a
        /// change from the default, the reverse of most bool settings in this class.
        /// </summary>
        [System.ComponentModel.Category("OAuth")]
        [System.ComponentModel.DisplayName("OAuth Include Callback URL")]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Description("Whether to include the callback URL in an access token request.")]
        public bool OAuthIncludeCallbackURL
        {
            get
            {
                return this._OAuthIncludeCallbackURL;
            }
            set
            {
                this._OAuthIncludeCallbackURL = value;
                this.SetValue("OAuth Include Callback URL", value);
            }
        }
        /// <summary>
        /// MultilineStringEditor lets a grid edit this value across several lines. The setter keeps
        /// any line breaks exactly as entered and passes them to SetValue.
        /// </summary>
        [System.ComponentModel.Category("JWT OAuth")]
        [System.ComponentModel.DisplayName("OAuth JWT Cert")]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.Description("The JWT Certificate store.")]
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string OAuthJWTCert
        {
            get
            {
                return this._OAuthJWTCert;
            }
            set
            {
                this._OAuthJWTCert = value;
                this.SetValue("OAuth JWT Cert", value);
            }
        }
        /// <summary>
        /// PasswordPropertyText(true) only makes a grid mask the value on screen. The field and the
        /// SetValue call still hold the full string.
        /// </summary>
        [System.ComponentModel.Description("The password for the OAuth JWT certificate.")]
        [System.ComponentModel.DisplayName("OAuth JWT Cert Password")]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.PasswordPropertyText(true)]
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Category("JWT OAuth")]
        public string OAuthJWTCertPassword
        {
            get
            {
                return this._OAuthJWTCertPassword;
            }
            set
            {
                this._OAuthJWTCertPassword = value;
                this.SetValue("OAuth JWT Cert Password", value);
            }
        }
        /// <summary>
        /// The default is a one-character string rather than empty text, so a grid treats an empty
        /// value as changed from the default.
        /// </summary>
        [System.ComponentModel.DisplayName("OAuth JWT Cert Subject")]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.DefaultValue("*")]
        [System.ComponentModel.Category("JWT OAuth")]
        [System.ComponentModel.Description("The subject of the OAuth JWT certificate.")]
        public string OAuthJWTCertSubject
        {
            get
            {
                return this._OAuthJWTCertSubject;
            }
            set
            {
                this._OAuthJWTCertSubject = value;
                this.SetValue("OAuth JWT Cert Subject", value);
            }
        }
        /// <summary>
        /// The candidate list holds eighteen comma-separated upper-case names, with the default,
        /// USER, first. The setter does no normalization, so "pfxfile" is stored in lower case as
        /// typed.
        /// </summary>
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.DefaultValue("USER")]
        [CandidateValue("USER,MACHINE,PFXFILE,PFXBLOB,JKSFILE,JKSBLOB,PEMKEY_FILE,PEMKEY_BLOB,PUBLIC_KEY_FILE,PUBLIC_KEY_BLOB,SSHPUBLIC_KEY_FILE,SSHPUBLIC_KEY_BLOB,P7BFILE,PPKFILE,XMLFILE,XMLBLOB,GOOGLEJSON,GOOGLEJSONBLOB")]
        [System.ComponentModel.TypeConverterAttribute(typeof(ExcelConnectionStringBuilderConverter))]
        [System.ComponentModel.DisplayName("OAuth JWT Cert Type")]
        [System.ComponentModel.Description("The type of key store containing the JWT Certificate.")]
        [System.ComponentModel.Category("JWT OAuth")]
        public string OAuthJWTCertType
        {
            get
            {
                return this._OAuthJWTCertType;
            }
            set
            {
                this._OAuthJWTCertType = value;
                // Whatever type name arrives is forwarded. The setter does not check that other
                // JWT settings such as OAuthJWTCert fit the chosen type.
                this.SetValue("OAuth JWT Cert Type", value);
            }
        }
        /// <summary>
        /// A free-form string in the "JWT OAuth" category. It is set on its own, so nothing here
        /// requires OAuthJWTSubject or OAuthJWTCert to be set with it.
        /// </summary>
        [System.ComponentModel.Category("JWT OAuth")]
        [System.ComponentModel.DisplayName("OAuth JWT Issuer")]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Description("The issuer of the Java Web Token.")]
        public string OAuthJWTIssuer
        {
            get
            {
                return this._OAuthJWTIssuer;
            }
            set
            {
                this._OAuthJWTIssuer = value;
                this.SetValue("OAuth JWT Issuer", value);
            }
        }
        /// <summary>
        /// Stored and forwarded as given. An empty or null value is accepted the same as any other.
        /// </summary>
        [System.ComponentModel.Category("JWT OAuth")]
        [System.ComponentModel.DisplayName("OAuth JWT Subject")]
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.Description("The user subject for which the application is requesting delegated access.")]
        public string OAuthJWTSubject
        {
            get
            {
                return this._OAuthJWTSubject;
            }
            set
            {
                this._OAuthJWTSubject = value;
                this.SetValue("OAuth JWT Subject", value);
            }
        }
        /// <summary>
        /// The whole list is a single string here. "a=1,b=2" is stored as that exact
        /// seven-character text, and this setter neither splits it at commas nor checks the
        /// paramname=value shape.
        /// </summary>
        [System.ComponentModel.DisplayName("OAuth Params")]
        [System.ComponentModel.Description("A comma-separated list of other parameters to submit in the request for the OAuth access token in the format paramname=value.")]
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.Category("OAuth")]
        public string OAuthParams
        {
            get
            {
                return this._OAuthParams;
            }
            set
            {
                this._OAuthParams = value;
                this.SetValue("OAuth Params", value);
            }
        }
        /// <summary>
        /// Its candidate names are in mixed case, Post and Basic, while OAuthGrantType uses upper
        /// case. Neither setter checks its list, so a new value should follow the casing of that
        /// property's own list.
        /// </summary>
        [System.ComponentModel.TypeConverterAttribute(typeof(ExcelConnectionStringBuilderConverter))]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.DefaultValue("Post")]
        [CandidateValue("Post,Basic")]
        [System.ComponentModel.Category("OAuth")]
        [System.ComponentModel.Description("How to pass Client ID and Secret with OAuthGrantType is set to Password.")]
        [System.ComponentModel.DisplayName("OAuth Password Grant Mode")]
        public string OAuthPasswordGrantMode
        {
            get
            {
                return this._OAuthPasswordGrantMode;
            }
            set
            {
                this._OAuthPasswordGrantMode = value;
                this.SetValue("OAuth Password Grant Mode", value);
            }
        }
        /// <summary>
        /// The refresh token is held separately from OAuthAccessToken. Setting one leaves the
        /// other's field and keyed value untouched.
        /// </summary>
        [System.ComponentModel.DisplayName("OAuth Refresh Token")]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Category("OAuth")]
        [System.ComponentModel.Description("The OAuth refresh token for the corresponding OAuth access token.")]
        public string OAuthRefreshToken
        {
            get
            {
                return this._OAuthRefreshToken;
            }
            set
            {
                this._OAuthRefreshToken = value;
                this.SetValue("OAuth Refresh Token", value);
            }
        }
        /// <summary>
        /// A plain URL string with no editor and no parsing. Its value does not depend on
        /// OAuthAccessTokenURL.
        /// </summary>
        [System.ComponentModel.Category("OAuth")]
        [System.ComponentModel.DisplayName("OAuth Refresh Token URL")]
        [System.ComponentModel.Description("The URL to refresh the OAuth token from.")]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.DefaultValue("")]
        public string OAuthRefreshTokenURL
        {
            get
            {
                return this._OAuthRefreshTokenURL;
            }
            set
            {
                this._OAuthRefreshTokenURL = value;
                this.SetValue("OAuth Refresh Token URL", value);
            }
        }
        /// <summary>
        /// Stored like the other URL settings. The setter accepts it whatever OAuthVersion is set
        /// to.
        /// </summary>
        [System.ComponentModel.Category("OAuth")]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.DisplayName("OAuth Request Token URL")]
        [System.ComponentModel.Description("The URL the service provides to retrieve request tokens from. This is required in OAuth 1.0.")]
        public string OAuthRequestTokenURL
        {
            get
            {
                return this._OAuthRequestTokenURL;
            }
            set
            {
                this._OAuthRequestTokenURL = value;
                this.SetValue("OAuth Request Token URL", value);
            }
        }
        [System.ComponentModel.Editor(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor))]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.Category("OAuth")]
        [System.ComponentModel.DisplayName("OAuth Settings Location")]
        [System.ComponentModel.Description("The location of the settings file where OAuth values are saved when InitiateOAuth is set to GETANDREFRESH or REFRESH. Alternatively, this can be held in memory by specifying a value starting with memory://.")]
        [System.ComponentModel.DefaultValue("%APPDATA%\\CData\\Excel Data Provider\\OAuthSettings.txt")]
        public string OAuthSettingsLocation
        {
            get
            {
                return this._OAuthSettingsLocation;
            }
            set
            {
                this._OAuthSettingsLocation = value;
                this.SetValue("OAuth Settings Location", value);
            }
        }
        /// <summary>
        /// The millisecond count is stored as its decimal text. Nothing checks that it parses as a
        /// number or fits in a long.
        /// </summary>
        [System.ComponentModel.DisplayName("OAuth Token Timestamp")]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Category("OAuth")]
        [System.ComponentModel.Description("The Unix epoch timestamp in milliseconds when the current Access Token was created.")]
        public string OAuthTokenTimestamp
        {
            get
            {
                return this._OAuthTokenTimestamp;
            }
            set
            {
                this._OAuthTokenTimestamp = value;
                this.SetValue("OAuth Token Timestamp", value);
            }
        }
        /// <summary>
        /// The verifier is kept and forwarded as text. Nothing here ties it to the grant type or
        /// the OAuth version.
        /// </summary>
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.DisplayName("OAuth Verifier")]
        [System.ComponentModel.Category("OAuth")]
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Description("The verifier code returned from the OAuth authorization URL.")]
        public string OAuthVerifier
        {
            get
            {
                return this._OAuthVerifier;
            }
            set
            {
                this._OAuthVerifier = value;
                this.SetValue("OAuth Verifier", value);
            }
        }
        /// <summary>
        /// The version is a string, so "2" and "2.0" are different values both for this setter and
        /// for the grid's comparison with the default text "Disabled".
        /// </summary>
        [System.ComponentModel.TypeConverterAttribute(typeof(ExcelConnectionStringBuilderConverter))]
        [CandidateValue("Disabled,1.0,2.0")]
        [System.ComponentModel.DisplayName("OAuth Version")]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.DefaultValue("Disabled")]
        [System.ComponentModel.Description("The version of OAuth being used.")]
        [System.ComponentModel.Category("OAuth")]
        public string OAuthVersion
        {
            get
            {
                return this._OAuthVersion;
            }
            set
            {
                this._OAuthVersion = value;
                // The chosen text goes to SetValue under "OAuth Version". Setting it to "Disabled"
                // does not clear any of the other OAuth properties.
                this.SetValue("OAuth Version", value);
            }
        }
        /// <summary>
        /// A bool in the "Caching" category with DefaultValue(false). Setting true changes only
        /// this field and its keyed value.
        /// </summary>
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.Category("Caching")]
        [System.ComponentModel.DisplayName("Offline")]
        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Description("Use offline mode to get the data from the cache instead of the live source.")]
        public bool Offline
        {
            get
            {
                return this._Offline;
            }
            set
            {
                this._Offline = value;
                this.SetValue("Offline", value);
            }
        }
        /// <summary>
        /// The namespace is forwarded as typed, with no check against ProjectId or any other
        /// connection setting.
        /// </summary>
        [System.ComponentModel.DisplayName("Oracle Namespace")]
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Description("The Oracle Cloud Object Storage namespace to use.")]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.Category("Connection")]
        public string OracleNamespace
        {
            get
            {
                return this._OracleNamespace;
            }
            set
            {
                this._OracleNamespace = value;
                this.SetValue("Oracle Namespace", value);
            }
        }
        /// <summary>
        /// The default, Vertical, is the second candidate, so list order does not mark the default.
        /// DefaultValue alone does.
        /// </summary>
        [System.ComponentModel.DefaultValue("Vertical")]
        [System.ComponentModel.TypeConverterAttribute(typeof(ExcelConnectionStringBuilderConverter))]
        [CandidateValue("Horizontal,Vertical")]
        [System.ComponentModel.Category("Connection")]
        [System.ComponentModel.DisplayName("Orientation")]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.Description("Indicates whether the data in Excel is laid out horizontally or vertically.")]
        public string Orientation
        {
            get
            {
                return this._Orientation;
            }
            set
            {
                this._Orientation = value;
                this.SetValue("Orientation", value);
            }
        }
        /// <summary>
        /// Whatever text is set here goes to SetValue under the single key "Other" without being
        /// split or parsed.
        /// </summary>
        [System.ComponentModel.Description("These hidden properties are used only in specific use cases.")]
        [System.ComponentModel.DisplayName("Other")]
        [System.ComponentModel.Category("")]
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        public string Other
        {
            get
            {
                return this._Other;
            }
            set
            {
                this._Other = value;
                this.SetValue("Other", value);
            }
        }
        /// <summary>
        /// PasswordPropertyText(true) masks the value in a grid, but the setter keeps the full text
        /// in _Password and passes it unchanged to SetValue.
        /// </summary>
        [System.ComponentModel.DisplayName("Password")]
        [MyBrowsable]
        [System.ComponentModel.Category("Authentication")]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.Description("The password used to authenticate the user.")]
        [System.ComponentModel.PasswordPropertyText(true)]
        [System.ComponentModel.DefaultValue("")]
        public string Password
        {
            get
            {
                return this._Password;
            }
            set
            {
                this._Password = value;
                this.SetValue("Password", value);
            }
        }
        /// <summary>
        /// An int with DefaultValue(60). Zero and negative values pass through the setter
        /// unchecked.
        /// </summary>
        [System.ComponentModel.Category("")]
        [System.ComponentModel.DisplayName("Pool Idle Timeout")]
        [System.ComponentModel.DefaultValue(60)]
        [System.ComponentModel.Description("The allowed idle time for a connection before it is closed.")]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        public int PoolIdleTimeout
        {
            get
            {
                return this._PoolIdleTimeout;
            }
            set
            {
                this._PoolIdleTimeout = value;
                this.SetValue("Pool Idle Timeout", value);
            }
        }
        /// <summary>
        /// The setter does not compare this value with PoolMinSize. Setting PoolMinSize to 10 and
        /// PoolMaxSize to 5 leaves both stored as given.
        /// </summary>
        [System.ComponentModel.DefaultValue(100)]
        [System.ComponentModel.Description("The maximum connections in the pool.")]
        [System.ComponentModel.Category("")]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.DisplayName("Pool Max Size")]
        public int PoolMaxSize
        {
            get
            {
                return this._PoolMaxSize;
            }
            set
            {
                this._PoolMaxSize = value;
                this.SetValue("Pool Max Size", value);
            }
        }
        /// <summary>
        /// Defaults to 1 and has no lower bound in the setter, so 0 or a negative number is stored
        /// and forwarded unchanged.
        /// </summary>
        [System.ComponentModel.Category("")]
        [System.ComponentModel.DisplayName("Pool Min Size")]
        [System.ComponentModel.DefaultValue(1)]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.Description("The minimum number of connections in the pool.")]
        public int PoolMinSize
        {
            get
            {
                return this._PoolMinSize;
            }
            set
            {
                this._PoolMinSize = value;
                this.SetValue("Pool Min Size", value);
            }
        }
        /// <summary>
        /// Stored as an int like the other pool settings. The setter does not relate it to
        /// PoolIdleTimeout.
        /// </summary>
        [System.ComponentModel.Description("The max seconds to wait for an available connection.")]
        [System.ComponentModel.DisplayName("Pool Wait Time")]
        [System.ComponentModel.Category("")]
        [System.ComponentModel.DefaultValue(60)]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        public int PoolWaitTime
        {
            get
            {
                return this._PoolWaitTime;
            }
            set
            {
                this._PoolWaitTime = value;
                this.SetValue("Pool Wait Time", value);
            }
        }
        /// <summary>
        /// The id is kept as text, so an id given in upper case is stored in that case.
        /// </summary>
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.DisplayName("Project Id")]
        [System.ComponentModel.Description("The id of the project where your Google Cloud Storage instance resides.")]
        [System.ComponentModel.Category("Connection")]
        public string ProjectId
        {
            get
            {
                return this._ProjectId;
            }
            set
            {
                this._ProjectId = value;
                this.SetValue("Project Id", value);
            }
        }
        /// <summary>
        /// Six candidate names, with BASIC first and also the default. A value outside the list is
        /// still written to _ProxyAuthScheme and forwarded.
        /// </summary>
        [CandidateValue("BASIC,DIGEST,NONE,NEGOTIATE,NTLM,PROPRIETARY")]
        [System.ComponentModel.DefaultValue("BASIC")]
        [System.ComponentModel.Description("The authentication type to use to authenticate to the ProxyServer proxy.")]
        [System.ComponentModel.TypeConverterAttribute(typeof(ExcelConnectionStringBuilderConverter))]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.Category("Proxy")]
        [System.ComponentModel.DisplayName("Proxy Auth Scheme")]
        public string ProxyAuthScheme
        {
            get
            {
                return this._ProxyAuthScheme;
            }
            set
            {
                this._ProxyAuthScheme = value;
                this.SetValue("Proxy Auth Scheme", value);
            }
        }
        /// <summary>
        /// DefaultValue(true) makes true the reset value. Changing this property does not change
        /// the proxy fields set elsewhere in this class.
        /// </summary>
        [System.ComponentModel.Description("This indicates whether to use the system proxy settings or not. This takes precedence over other proxy settings, so you'll need to set ProxyAutoDetect to FALSE in order use custom proxy settings.")]
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.DisplayName("Proxy Auto Detect")]
        [System.ComponentModel.Category("Proxy")]
        [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
        public bool ProxyAutoDetect
        {
            get
            {
                return this._ProxyAutoDetect;
            }
            set
            {
                this._ProxyAutoDetect = value;
                // Like every setter here, this one writes the field and then calls SetValue under
                // the key that matches its DisplayName text.
                this.SetValue("Proxy Auto Detect", value);
            }
        }
    }
}
