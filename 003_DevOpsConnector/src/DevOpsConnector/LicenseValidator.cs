/*
 * Validates a product license stored in a license file or under a machine-wide registry key, and
 * checks whether a caller key grants trust to types on the current call stack. The static
 * constructor first builds the trusted-caller table from encrypted pairs. It then reads the node
 * id and serial once and caches them in a LicenseInfo. Entry points such as EvaluateLicense,
 * GetSerialNumber and GetLicenseStatusText all go through ReadVersionedLicense, which calls
 * ReadLicenseEntry once or twice to find an entry matching the requested version. A non-zero
 * status from that read becomes a thrown license exception, and the only mutable shared state is
 * serialNumber.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Diagnostics;
using System.Collections;
using System.Reflection;
using Microsoft.Win32;

namespace DevOpsConnector {

  /// <summary>
  /// All members are static, so every caller shares the table and cached license info that the
  /// static constructor builds once per application domain.
  /// </summary>
  internal sealed class LicenseValidator : NodeIdProvider {
  #region methods
  /// <summary>
  /// Starts empty; ApplyLicenseBytes fills it with the first license text it produces.
  /// GetSerialNumber returns it directly only when it is non-empty and all three of its array
  /// arguments are null.
  /// </summary>
  private static string serialNumber = "";
  /// <summary>
  /// Writes exactly 16 fixed bytes starting at index 0, so the buffer must hold at least 16
  /// elements or an IndexOutOfRangeException is thrown. Any non-zero transform then passes the
  /// buffer to F with two fixed constants.
  /// </summary>
  private static void WriteMasterKey(byte[] buffer, int transform)
  {
   int pos=0;
   buffer[pos++]=0x4b;
   buffer[pos++]=0x45;
   buffer[pos++]=0x59;
   buffer[pos++]=0x5f;
   buffer[pos++]=0x50;
   buffer[pos++]=0x4c;
   buffer[pos++]=0x41;
   buffer[pos++]=0x43;
   buffer[pos++]=0x45;
   buffer[pos++]=0x48;
   buffer[pos++]=0x4f;
   buffer[pos++]=0x4c;
   buffer[pos++]=0x44;
   buffer[pos++]=0x45;
   buffer[pos++]=0x52;
   buffer[pos++]=0x31;
   // The only difference from WriteOutputKey is the last byte written above. Both callers pass
   // transform 1, so this step always runs through the Fill methods.
   if (transform!=0) { F(buffer,0x52,0x41); }
  }
  /// <summary>
  /// Used by EvaluateLicense to produce the key passed down to ReadLicenseEntry for checking stored
  /// license bytes.
  /// </summary>
  private static void FillMasterKey(byte[] buffer)
  {
   WriteMasterKey(buffer,1);
  }
  /// <summary>
  /// Same 16-byte layout as WriteMasterKey except for the final byte, so the two keys must stay in
  /// step if either sequence is edited.
  /// </summary>
  private static void WriteOutputKey(byte[] buffer, int transform)
  {
   int pos=0;
   buffer[pos++]=0x4b;
   buffer[pos++]=0x45;
   buffer[pos++]=0x59;
   buffer[pos++]=0x5f;
   buffer[pos++]=0x50;
   buffer[pos++]=0x4c;
   buffer[pos++]=0x41;
   buffer[pos++]=0x43;
   buffer[pos++]=0x45;
   buffer[pos++]=0x48;
   buffer[pos++]=0x4f;
   buffer[pos++]=0x4c;
   buffer[pos++]=0x44;
   buffer[pos++]=0x45;
   buffer[pos++]=0x52;
   buffer[pos++]=0x32;
   if (transform!=0) { F(buffer,0x52,0x41); }
  }
  /// <summary>
  /// Used for both the status check in GetStatusCode and the encoded output of EvaluateLicense.
  /// </summary>
  private static void FillOutputKey(byte[] buffer)
  {
   WriteOutputKey(buffer,1);
  }
  /// <summary>
  /// Runs once before first use. The caller table is filled before anything else so IsCallerTrusted
  /// works even if the license lookups below fail. A duplicate hash in callerEntries would make
  /// Hashtable.Add throw, and the type would then fail to initialize.
  /// </summary>
  static LicenseValidator()
   {
   trustedCallers=new Hashtable();
   // callerEntries holds alternating pairs, so stepping by 2 turns its 56 strings into 28 table
   // entries, each keyed by a hash with a decrypted value.
   for (int i=0; i<callerEntries.Length; i+=2) {
    trustedCallers.Add(callerEntries[i],DecryptEntry(callerEntries[i+1]));
   }
   string nodeId;
   // Node id failures are not fatal here; a fixed placeholder is stored instead.
   try { nodeId=w(); }
   catch (Exception) { nodeId="UnknownNodeId"; }
   bool[] beta=new bool[1];
   bool[] trial=new bool[1];
   // Single-element arrays act as out slots filled by GetSerialNumber. Because they are non-null,
   // GetSerialNumber always evaluates the license here rather than returning the cached serial.
   // status[0] is written inside EvaluateLicense before it can throw, so after a failure it holds
   // the failing code (for example 8) even though serial falls back to the placeholder.
   int[] status=new int[] { -1 };
   string serial;
   try {
    serial=GetSerialNumber(beta,trial,status);
   } catch (Exception) { serial="UnknownSerialNumber"; }
   licenseInfo=new LicenseInfo(nodeId,serial,beta[0],status[0],"HNRHA","8257");
   // IsSerialRevoked returns false for every serial, so c(false) is not reached as the code
   // stands.
   if (IsSerialRevoked(serial)) { licenseInfo.c(false); }
   }
  /// <summary>
  /// Returns the instance built by the static constructor; it is not rebuilt, so later license
  /// installs are not reflected here.
  /// </summary>
  internal static LicenseInfo GetLicenseInfo() {
   LicenseInfo info;
   info=licenseInfo;
   return info;
  }
  /// <summary>
  /// Runs the text through CipherService.c with a key produced by StringUtil.LX from cipherKey,
  /// then passes the result through LX. Any exception yields an empty string, so a bad entry is
  /// stored with an empty type list rather than stopping initialization.
  /// </summary>
  internal static string DecryptEntry(string text)
  {
   try { return StringUtil.LX(CipherService.c(StringUtil.LX(cipherKey),text)); }
   catch { return ""; }
  }
  /// <summary>
  /// Returns true only if some caller key in the list hashes to a table entry, carries a "v1."
  /// version, and one of that entry's type names matches a type on the current stack. Every other
  /// path falls through to false.
  /// </summary>
  internal static bool IsCallerTrusted(string callerKeys)
  {
   string version;
   var callers=StringUtil.D(callerKeys,true,",",true);
   if (callers!=null) {
    foreach (string caller in callers) {
     string keyHash="";
     // The key's bytes from StringUtil.Lc are hashed with SHA-512, and StringUtil.Qz turns the
     // digest into the string form used as table keys. Any exception leaves keyHash at its initial
     // value.
     try { keyHash=StringUtil.Qz(SHA512.Create().ComputeHash(StringUtil.Lc(caller))); } catch (Exception) { }
     if (trustedCallers.ContainsKey(keyHash)) {
      // The version is the text after the last underscore, lowercased, and "v1." is the default
      // when there is none. For example, "name_V1.4" gives "v1.4" and passes, "name_v2.0" fails,
      // and "name" passes with the default.
      version="v1.";
      int separator=caller.LastIndexOf("_");
      if (separator>-1) { version=caller.Substring(separator+1).ToLower(); }
      var typeNames=StringUtil.D(((string)trustedCallers[keyHash]),true,",",true);
      if ((typeNames!=null) && (typeNames.Length>0) && (version.StartsWith("v1."))) {
       var allowWildcard=new bool[typeNames.Length];
       for (int I=0; I<typeNames.Length; I++) {
        // A trailing '*' marks a prefix match. The star is stripped so "Ns.Data*" matches any type
        // whose full name starts with "Ns.Data", while "Ns.Data" requires equality. An empty type
        // name would index position -1 and throw.
        if (typeNames[I][typeNames[I].Length-1]=='*') {
         allowWildcard[I]=true;
         typeNames[I]=typeNames[I].Substring(0,typeNames[I].Length-1);
        }
        else { allowWildcard[I]=false; }
       }
       // Walks frames from the innermost outward and stops at the first frame whose method's
       // reflected type matches any name, so trust can come from any caller deeper in the stack.
       StackFrame[] frames=new StackTrace(false).GetFrames();
       foreach (StackFrame frame in frames) {
        for (int I=0; I<typeNames.Length; I++) {
         if (allowWildcard[I]) {
          if (frame.GetMethod().ReflectedType.FullName.StartsWith(typeNames[I])) {
           return true;
          }
         } else if (frame.GetMethod().ReflectedType.FullName.Equals(typeNames[I])) {
          return true;
         }
        }
       }
      }
     }
    }
   }
   return false;
  }
  /// <summary>
  /// Adds a terminating NUL before converting the key with R. A null key stays null, which
  /// ApplyLicenseBytes treats as status 0x12.
  /// </summary>
  internal static void RegisterLicense(int productId, Type licensedType, string licenseKey, ref int daysLeft) { ApplyLicenseBytes(productId,licensedType,licenseKey!=null?R(licenseKey+"\0"):null,ref daysLeft); }
  /// <summary>
  /// Same conversion as RegisterLicense, but only reports the status code and never builds license
  /// details.
  /// </summary>
  internal static int GetNodeStatus(int productId, string licenseKey) { int status=GetStatusCode(productId,licenseKey!=null?R(licenseKey+"\0"):null); return status; }
  /// <summary>
  /// Returns 0x12 for a null key. Otherwise it checks the bytes against the output key for the
  /// product, and only when that passes does it run the second E check with 'H'. A status of 0
  /// means both checks passed. The buffer is 17 bytes while FillOutputKey writes 16, so the last
  /// byte stays zero.
  /// </summary>
  internal static int GetStatusCode(int productId, byte[] keyBytes)
  {
   if (keyBytes==null) { return 0x12; }
   var outputKey=new byte[17];
   FillOutputKey(outputKey);
   int status=E(keyBytes,outputKey,productId);
   if (status==0) { status=E(keyBytes,'H'); }
   return status;
  }
  /// <summary>
  /// A valid key (status 0) returns immediately and daysLeft is left untouched. Otherwise the
  /// stored license is evaluated, which throws on any non-zero stored status. Only when that
  /// succeeds is the license text cached as the serial.
  /// </summary>
  internal static void ApplyLicenseBytes(int productId, Type licensedType, byte[] keyBytes, ref int daysLeft)
  {
   int status=0x12;
   if (keyBytes!=null) { status=GetStatusCode(productId,keyBytes); }
   if (status==0) { return; }
   string licenseText=null;
   BuildLicenseDetails(productId,licensedType,ref status,ref licenseText,true,ref daysLeft);
   // Only the first successful evaluation sets serialNumber; later calls do not replace a
   // non-empty value.
   if ("".Equals(serialNumber)) { serialNumber=licenseText; }
  }
  internal static string GetSerialNumber(bool[] beta, bool[] trial, int[] status)
  {
   string serial=serialNumber;
   // The cached serial is used only when it is non-empty and no output slots were requested.
   // Otherwise null slots are replaced with local arrays so EvaluateLicense always has somewhere
   // to write.
   if (!((serial!=null) && (serial.Length>0) && (beta==null) && (trial==null) && (status==null))) {
    string licenseText=null;
    int daysLeft=-1;
    if (beta==null) { beta=new bool[1]; }
    if (trial==null) { trial=new bool[1]; }
    if (status==null) { status=new int[1]; }
    // Product version 14 is passed as the required version, and exceptions from EvaluateLicense
    // propagate to the caller.
    EvaluateLicense(14,null,ref status[0],ref licenseText,true,ref daysLeft,ref trial[0],ref beta[0]);
    serial=licenseText;
   }
   return serial;
  }
  /// <summary>
  /// Looks first in a fixed hidden folder under the user's home directory and then beside the
  /// executing assembly, and returns null when neither file exists. HOMEDRIVE plus HOMEPATH is used
  /// when HOME is empty.
  /// </summary>
  private static string FindLicenseFile()
  {
   string licensePath=null;
   string homeDir=Environment.GetEnvironmentVariable("HOME");
   if (string.IsNullOrEmpty(homeDir)) { homeDir=Environment.ExpandEnvironmentVariables("%HOMEDRIVE%%HOMEPATH%"); }
   string folder=Path.Combine(homeDir,".cdata");
   if (File.Exists(Path.Combine(folder,"System.Data.CData.AzureDevOps.lic"))) { licensePath=Path.Combine(folder,"System.Data.CData.AzureDevOps.lic"); }
   else { licensePath=null; }
   if (licensePath==null) {
    string codeBase=Assembly.GetExecutingAssembly().CodeBase;
    string assemblyPath=Uri.UnescapeDataString(new Uri(codeBase).LocalPath);
    folder=Path.GetDirectoryName(assemblyPath);
    if (File.Exists(Path.Combine(folder,"System.Data.CData.AzureDevOps.lic"))) { licensePath=Path.Combine(folder,"System.Data.CData.AzureDevOps.lic"); }
    else { licensePath=null; }
   }
   return licensePath;
  }
  /// <summary>
  /// Returns 0 on success, 6 when the entry or its default value is missing, 7 or 10 when the
  /// decoded bytes fail the header checks, 8 when the node value is missing or fails the key
  /// checks, or otherwise the result of X. On success licenseText and licenseBytes hold the entry's
  /// default value.
  /// </summary>
  private static int ReadLicenseEntry(string keyPath, byte[] masterKey, ref string licenseText, ref byte[] licenseBytes)
  {
   byte[] nodeKey=null;
   Hashtable fileValues=null;
   byte[] nodeId=new byte[20];
   nodeId[0]=0x2a;
   nodeId[1]=0;
   int result=0;
   TextReader reader=null;
   string licenseFile=FindLicenseFile();
   if (licenseFile!=null) {
    reader=File.OpenText(licenseFile);
   }
   if (reader!=null) {
    fileValues=new Hashtable();
    try {
     // The file mimics a registry export: a header line "[HKEY_LOCAL_MACHINE\<keyPath>]" followed
     // by name=value lines up to the first blank line. The header must match the whole line
     // exactly.
     keyPath="["+ "HKEY_LOCAL_MACHINE\\" + keyPath+ "]";
     string line;
     while ((line=reader.ReadLine())!=null) {
      if (line.Equals(keyPath)) break;
     }
     // Returning inside the try still runs the finally block, so the reader is closed on this
     // path.
     if (line==null) { return 0x6; }
     char[] quotes= { '"' };
     while ((line=reader.ReadLine())!=null) {
      if ((line.Length==0)) break;
      // Names and values have surrounding double quotes trimmed. A line without '=' makes
      // Substring throw, and a repeated name makes Hashtable.Add throw; neither is caught here.
      int separator=line.IndexOf("=");
      string name=line.Substring(0,separator);
      string value=line.Substring(separator+1);
      fileValues.Add(name.Trim(quotes),value.Trim(quotes));
     }
    } finally {
     reader.Close();
    }
    // "@" is the file's name for the key's default value, matching the registry branch's
    // GetValue("").
    if (!fileValues.ContainsKey("@")) { return 0x6; }
    licenseText=(string)fileValues["@"];
    licenseBytes=TextEncoder.d(licenseText+"\0");
   } else {
    try {
     RegistryKey entries=Registry.LocalMachine.OpenSubKey(keyPath);
     if (entries==null) { return 0x6; }
     object defaultValue=entries.GetValue("");
     if (defaultValue==null) { return 0x6; }
     licenseText=(string)defaultValue;
     licenseBytes=TextEncoder.d((string)defaultValue+"\0");
    }
    catch (System.Security.SecurityException ex) { throw MessageFormatter.I("LicenseException","Error reading registry: {0}", new object[] { ex.Message }); }
    catch (Exception) { return 0x6; }
   }
   F(licenseBytes,0);
   if (licenseBytes[0]==0) { return 7; }
   if (!q(licenseBytes[5])) { return 0xa; }
   // When a(licenseBytes[5]) holds, the '*' marker is kept and the wildcard value is looked up.
   // Otherwise the machine node id from w() is used.
   if (a(licenseBytes[5])) { nodeId[0]=0x2a; nodeId[1]=0; } else { nodeId=TextEncoder.d(w()); }
   try {
    // The value name is built from the first 8 bytes of the node id, collapsed to "*" for the
    // wildcard marker.
    string valueName=R(nodeId, 0, 8);
    if (valueName[0]=='*') { valueName="*"; }
    object nodeValue=null;
    // keyPath was only rewritten into bracket form in the file branch, so the registry branch
    // still opens the original subkey path here.
    if (fileValues!=null) { nodeValue=fileValues[valueName]; }
    else { nodeValue=Registry.LocalMachine.OpenSubKey(keyPath).GetValue(valueName); }
    if (nodeValue==null) { return 8; }
    nodeKey=TextEncoder.d((string)nodeValue+"\0");
   }
   catch (Exception) { return 8; }
   // With the wildcard marker the node id is not supplied to T, so the key check does not depend
   // on this machine.
   if (nodeId[0]==0x2a) { result=T(licenseBytes,null,nodeKey,masterKey); }
   else { result=T(licenseBytes,nodeId,nodeKey,masterKey); }
   if (result==0) { result=I(licenseBytes,'H'); }
   if (result!=0) { return 8; }
   return X(licenseBytes);
  }
  /// <summary>
  /// The base entry is read first. If it is not versioned (h false) or its version digits match, it
  /// is accepted. Otherwise a subkey named after the version is tried. If that subkey returns 5,
  /// the base result is kept.
  /// </summary>
  private static int ReadVersionedLicense(string keyPath, byte[] masterKey, int productVersion, ref string licenseText, ref byte[] licenseBytes)
  {
   int result=ReadLicenseEntry(keyPath,masterKey,ref licenseText,ref licenseBytes);
   int firstResult;
   if (result==0) {
    if (licenseBytes==null) { return result; }
    if (!h(licenseBytes[5])) { return result; }
    // Bytes 6 and 7 are ASCII digits forming the version. For example, '2' and '2' give
    // 10*(0x32-0x30)+(0x32-0x30)=22, which must equal productVersion.
    if (productVersion==10*(licenseBytes[6]-0x30)+licenseBytes[7]-0x30) { return 0; }
    firstResult=result;
    keyPath+="\\"+productVersion;
    result=ReadLicenseEntry(keyPath,masterKey,ref licenseText,ref licenseBytes);
    if (result!=0) {
     if (result==5) { return firstResult; }
     return result;
    }
    // A versioned subkey whose entry is not versioned yields 10, and one whose digits still differ
    // yields 11.
    if (!h(licenseBytes[5])) { return 10; }
    if (productVersion!=10*(licenseBytes[6]-0x30)+licenseBytes[7]-0x30) { return 11; }
    return 0;
   }
   return result;
  }
  /// <summary>
  /// Passes true as encrypt and discards the license text, returning only the encoded string or
  /// null.
  /// </summary>
  internal static string GetLicenseText(int productId, Type licensedType, ref int status) { string licenseText=null; return GetLicenseDetails(productId,licensedType,ref status,ref licenseText,true); }
  /// <summary>
  /// The encrypt argument is not forwarded; true is always passed on.
  /// </summary>
  internal static string GetLicenseDetails(int productId, Type licensedType, ref int status, ref string licenseText, bool encrypt) { int daysLeft=-1; return BuildLicenseDetails(productId,licensedType,ref status,ref licenseText,true,ref daysLeft); }
  /// <summary>
  /// Supplies local trial and beta flags whose values are discarded after EvaluateLicense returns.
  /// </summary>
  internal static string BuildLicenseDetails(int productId, Type licensedType, ref int status, ref string licenseText, bool encrypt, ref int daysLeft)
  {
   bool isTrial=false, isBeta=false;
   return EvaluateLicense(productId,licensedType,ref status,ref licenseText,true,ref daysLeft,ref isTrial,ref isBeta);
  }
  /// <summary>
  /// Throws a license exception for any non-zero status. On success it sets daysLeft and either
  /// returns plain text (when encrypt is false) or an encoded 128-character string. Trial licenses
  /// and licenses where M fails return null in encrypt mode.
  /// </summary>
  internal static string EvaluateLicense(int productId, Type licensedType, ref int status, ref string licenseText, bool encrypt, ref int daysLeft, ref bool isTrial, ref bool isBeta)
  {
   string message="";
   byte[] masterKey=new byte[16]; FillMasterKey(masterKey); daysLeft=-1;
   // productId is used as the required version for ReadVersionedLicense. status is assigned before
   // any throw below, so callers passing it by ref can still see the failing code.
   byte[] licenseBytes=null; status=ReadVersionedLicense("SOFTWARE\\CData\\RT\\HNRHA",masterKey,productId,ref licenseText,ref licenseBytes);
   // isTrial is set before the status check, so it remains available to callers that catch the
   // exception.
   isTrial=((licenseBytes!=null)&&(licenseBytes.Length>5)&&(n(licenseBytes[5])));
   if (status!=0) {
    // The code letter counts up from 'A', so status 6 gives 'G', 8 gives 'I' and 9 gives 'J'.
    char code=(char)('A'+status);
    string nodeId=w();
    string productName="CData ADO.NET Provider for Azure DevOps 2022";
    string website="www.vendor.example";
    string supportEmail="support@vendor.example";
    switch (status) {
     case 8:
      message="This system contains a license for {0} that has been installed but not activated.  You must run setup in order to activate the license on this system [code: {3} nodeid: {4}].";
      break;
     case 9:
      message="This system contains a trial license for {0} that has expired.  Please visit {1} or email {2} for information on purchasing a license or extending your trial [code: {3} nodeid: {4}].";
      break;
     default:
      message="Could not find a valid license for using {0} on this system.  To obtain a trial license, please visit {1} or email {2} [code: {3} nodeid: {4}].";
      break;
    }
    // Placeholders {0} to {4} map in order to product name, website, support address, code letter
    // and node id.
    throw MessageFormatter.I("LicenseException:"+code,message,new object[] {productName,website,supportEmail,code,nodeId});
   }
   // daysLeft is only updated on success; on failure it stays -1 from the start of the method.
   daysLeft=Z(licenseBytes);
   if (!encrypt) {
    if (n(licenseBytes[5])) { return "EXPIRING TRIAL ["+daysLeft+" DAYS LEFT]"; }
    else { return licenseText; }
   }
   if (Environment.OSVersion.Platform==PlatformID.WinCE) { return null; }
   if (n(licenseBytes[5])) { return null; }
   if (!M(licenseBytes[5])) { return null; }
   byte[] outputKey=new byte[16];
   FillOutputKey(outputKey);
   byte[] encoded=new byte[129];
   // Trailing spaces and a NUL pad the text before conversion, and the 128-character result is
   // read from a 129-byte buffer.
   string padded=licenseText+"                                           \0";
   a(encoded,TextEncoder.d(padded),outputKey);
   return R(encoded,0,128);
  }
  /// <summary>
  /// Swallows evaluation errors and derives the text from whatever flags and status were left. For
  /// example, an expired trial gives status 9 with isTrial true and daysLeft -1, so it reports
  /// "Limited Trial Version - EXPIRED". Any other failure reports "No License".
  /// </summary>
  internal static string GetLicenseStatusText()
  {
   string licenseText=null;
   bool isTrial=false;
   bool isBeta=false;
   int status=-1;
   int daysLeft=-1;
   // Product id 0 is passed as the required version, and encrypt false means licenseText is left
   // holding the raw license text on success.
   try { EvaluateLicense(0,null,ref status,ref licenseText,false,ref daysLeft,ref isTrial,ref isBeta); }
   catch (Exception) { }
   if (isBeta) {
    if (daysLeft>0) { return "Limited Beta Version - EXPIRING BETA ["+daysLeft+" DAYS LEFT]"; }
    return "Limited Beta Version - EXPIRED";
   }
   if (isTrial) {
    if (daysLeft>0) { return "Limited Trial Version - EXPIRING TRIAL ["+daysLeft+" DAYS LEFT]"; }
    return "Limited Trial Version - EXPIRED";
   }
   if (status==0) {
    // A valid license whose code is not found in the table is reported as "Unknown License".
    string productName=LookupProductName(licenseText);
    if (productName!=null) { return productName; }
    else { return "Unknown License"; }
   }
   return "No License";
  }
  /// <summary>
  /// Reads a five-character code, normally at offset 5, and returns the description paired with it.
  /// It returns null when the text is null, no longer than 10 characters, or has an unknown code.
  /// </summary>
  internal static string LookupProductName(string licenseText)
  {
   int codeStart=5;
   int codeLength=5;
   if ((licenseText!=null)&&(licenseText.Length>codeStart+codeLength)) {
    // Codes and descriptions alternate; a code appearing twice resolves to its first pair.
    string[] names= { "ANXRF","SINGLE DEVELOPER SUBSCRIPTION - ROYALTY-FREE LICENSE","FNXRF","SINGLE DEVELOPER SUBSCRIPTION - ROYALTY-FREE LICENSE","CNXRF","SINGLE DEVELOPER SUBSCRIPTION - ROYALTY-FREE LICENSE","AYSTD","SINGLE DEVELOPER SUBSCRIPTION - INTERNAL DISTRIBUTION","APSTD","SINGLE DEVELOPER - INTERNAL DISTRIBUTION","AYPRO","SINGLE DEVELOPER SUBSCRIPTION - ROYALTY FREE","AYENT","CLOUD SUBSCRIPTION - ENTERPRISE EDITION","SPENT","SINGLE MACHINE - ENTERPRISE EDITION","SPPRO","SINGLE MACHINE - PROFESSIONAL EDITION","SPSTD","SINGLE MACHINE - STANDARD EDITION","SU001","1 USER LICENSE","SU005","5 USER LICENSE","SU010","10 USER LICENSE","SU025","25 USER LICENSE","SU050","50 USER LICENSE","SU100","100 USER LICENSE","SU999","UNLIMITED USER LICENSE","SPSTR","SINGLE MACHINE - STARTER EDITION","SYSTR","SINGLE MACHINE SUBSCRIPTION - STARTER EDITION","AYSTR","CLOUD SUBSCRIPTION - STARTER EDITION","SYBAS","SINGLE MACHINE SUBSCRIPTION - BASIC EDITION","SYENT","SINGLE MACHINE SUBSCRIPTION - ENTERPRISE EDITION","SYFRE","FREE SINGLE MACHINE LICENSE","SYPRO","SINGLE MACHINE SUBSCRIPTION - PROFESSIONAL EDITION","SYSRV","SINGLE SERVER SUBSCRIPTION","AYSRV","SINGLE SERVER CLOUD SUBSCRIPTION","S1SRV","SINGLE SERVER LICENSE","SYSTD","SINGLE MACHINE SUBSCRIPTION - STANDARD EDITION","UESUB","ENTERPRISE SUBSCRIPTION - SINGLE USER","UPSUB","PROFESSIONAL SUBSCRIPTION - SINGLE USER","VNXRF","ROYALTY-FREE LICENSE - PERPETUAL RUNTIME","DNXRF","SINGLE DEVELOPER SUBSCRIPTION - ROYALTY-FREE LICENSE","ARF4D","FOUR DEVELOPER SUBSCRIPTION - ROYALTY-FREE LICENSE","DRF4D","FOUR DEVELOPER SUBSCRIPTION - ROYALTY-FREE LICENSE","SYE01","SINGLE MACHINE SUBSCRIPTION - ENTERPRISE EDITION (10 CONNECTIONS)","SYE02","SINGLE MACHINE SUBSCRIPTION - ENTERPRISE EDITION (20 CONNECTIONS)","SYE05","SINGLE MACHINE SUBSCRIPTION - ENTERPRISE EDITION (50 CONNECTIONS)","AYE01","CLOUD SUBSCRIPTION - ENTERPRISE EDITION (10 CONNECTIONS)","AYE02","CLOUD SUBSCRIPTION - ENTERPRISE EDITION (20 CONNECTIONS)","AYE05","CLOUD SUBSCRIPTION - ENTERPRISE EDITION (50 CONNECTIONS)","AYPRF","CLOUD SUBSCRIPTION - PROFESSIONAL EDITION","AYSTA","CLOUD SUBSCRIPTION - STANDARD EDITION","M1SRV","CLOUD LICENSE","MYAPT","FREE 1 PORT SUBSCRIPTION","MYENT","CLOUD SUBSCRIPTION - ENTERPRISE EDITION","MYPRO","CLOUD SUBSCRIPTION - PROFESSIONAL EDITION","MYPRT","FREE 1 AS2 PORT SUBSCRIPTION","SC001","1 CONNECTION LICENSE","SC002","2 CONNECTION LICENSE","SC005","5 CONNECTION LICENSE","SC010","10 CONNECTION LICENSE","SC025","25 CONNECTION LICENSE","SC050","50 CONNECTION LICENSE","SC100","100 CONNECTION LICENSE","SC999","UNLIMITED CONNECTION LICENSE","SFREE","FREE SINGLE MACHINE LICENSE","SH001","1 HOST LICENSE","SH002","2 HOST LICENSE","SH005","5 HOST LICENSE","SH010","10 HOST LICENSE","SH025","25 HOST LICENSE","SH050","50 HOST LICENSE","SH100","100 HOST LICENSE","SH999","UNLIMITED HOST LICENSE","SM002","2 MACHINE LICENSE","SM005","5 MACHINE LICENSE","SM010","10 MACHINE LICENSE","SM025","25 MACHINE LICENSE","SM050","50 MACHINE LICENSE","SM100","100 MACHINE LICENSE","SM250","250 MACHINE LICENSE","SM500","500 MACHINE LICENSE","SM999","1000 MACHINE LICENSE","EM002","2 MACHINE LICENSE","EM005","5 MACHINE LICENSE","EM010","10 MACHINE LICENSE","EM025","25 MACHINE LICENSE","EM050","50 MACHINE LICENSE","EM100","100 MACHINE LICENSE","EM250","250 MACHINE LICENSE","EM500","500 MACHINE LICENSE","EM999","1000 MACHINE LICENSE","SN001","SINGLE SERVER LICENSE - 1 CONNECTION","SN005","SINGLE SERVER LICENSE - 5 CONNECTIONS","SN010","SINGLE SERVER LICENSE - 10 CONNECTIONS","SN025","SINGLE SERVER LICENSE - 25 CONNECTIONS","SN050","SINGLE SERVER LICENSE - 50 CONNECTIONS","SN100","SINGLE SERVER LICENSE - 100 CONNECTIONS","SN999","SINGLE SERVER LICENSE - UNLIMITED CONNECTIONS","EN001","SINGLE SERVER LICENSE - 1 CONNECTION","EN005","SINGLE SERVER LICENSE - 5 CONNECTIONS","EN010","SINGLE SERVER LICENSE - 10 CONNECTIONS","EN025","SINGLE SERVER LICENSE - 25 CONNECTIONS","EN050","SINGLE SERVER LICENSE - 50 CONNECTIONS","EN100","SINGLE SERVER LICENSE - 100 CONNECTIONS","EN999","SINGLE SERVER LICENSE - UNLIMITED CONNECTIONS","SP001","1 PORT LICENSE","SP002","2 PORT LICENSE","SP005","5 PORT LICENSE","SP010","10 PORT LICENSE","SP025","25 PORT LICENSE","SP050","50 PORT LICENSE","SP100","100 PORT LICENSE","SP999","UNLIMITED PORT LICENSE","SY001","1 CONNECTION SUBSCRIPTION","SY002","2 CONNECTION SUBSCRIPTION","SY005","5 CONNECTION SUBSCRIPTION","SY010","10 CONNECTION SUBSCRIPTION","SY025","25 CONNECTION SUBSCRIPTION","SY050","50 CONNECTION SUBSCRIPTION","SY100","100 CONNECTION SUBSCRIPTION","SY999","UNLIMITED CONNECTION SUBSCRIPTION","SYLSR","SINGLE MACHINE SUBSCRIPTION - LEGACY STARTER EDITION","SYLSD","SINGLE MACHINE SUBSCRIPTION - LEGACY STANDARD EDITION","AYLSR","CLOUD SUBSCRIPTION - LEGACY STARTER EDITION","AYLSD","CLOUD SUBSCRIPTION - LEGACY STANDARD EDITION","SPLSR","SINGLE MACHINE - LEGACY STARTER EDITION","SPLSD","SINGLE MACHINE - LEGACY STANDARD EDITION","MYFRE","FREE SINGLE SERVER SUBSCRIPTION (CORE EDITION)","MCFRE","FREE SINGLE SERVER LICENSE (CORE EDITION)","MTAPT","FREE 1 PORT LICENSE (MFT EDITION)","SY1SV","SINGLE SERVER SUBSCRIPTION (CORE ENTERPRISE EDITION)","AY1SV","SINGLE SERVER CLOUD SUBSCRIPTION (CORE ENTERPRISE EDITION)","PY4CP","4 CPU SUBSCRIPTION (CORE ENTERPRISE EDITION)","SC1SV","SINGLE SERVER LICENSE (CORE ENTERPRISE EDITION)","AC1SV","SINGLE SERVER CLOUD LICENSE (CORE ENTERPRISE EDITION)","ST001","1 CONNECTION LICENSE (MFT EDITION)","ST010","10 CONNECTION LICENSE (MFT EDITION)","ST999","UNLIMITED CONNECTION LICENSE (MFT EDITION)","AT001","1 CONNECTION CLOUD LICENSE (MFT EDITION)","AT010","10 CONNECTION CLOUD LICENSE (MFT EDITION)","AT999","UNLIMITED CONNECTION CLOUD LICENSE (MFT EDITION)","SE001","1 CONNECTION LICENSE (EDI EDITION)","SE010","10 CONNECTION LICENSE (EDI EDITION)","SE999","UNLIMITED CONNECTION LICENSE (EDI EDITION)","AE001","1 CONNECTION CLOUD LICENSE (EDI EDITION)","AE010","10 CONNECTION CLOUD LICENSE (EDI EDITION)","AE999","UNLIMITED CONNECTION CLOUD LICENSE (EDI EDITION)","SA001","1 CONNECTION LICENSE (ENTERPRISE EDITION)","SA010","10 CONNECTION LICENSE (ENTERPRISE EDITION)","SA025","25 CONNECTION LICENSE (ENTERPRISE EDITION)","SA100","100 CONNECTION LICENSE (ENTERPRISE EDITION)","SA999","UNLIMITED CONNECTION LICENSE (ENTERPRISE EDITION)","AA001","1 CONNECTION CLOUD LICENSE (ENTERPRISE EDITION)","AA010","10 CONNECTION CLOUD LICENSE (ENTERPRISE EDITION)","AA999","UNLIMITED CONNECTION CLOUD LICENSE (ENTERPRISE EDITION)","A1110","PREMIUM SUPPORT - SINGLE DEVELOPER","A1SUB","SUBSCRIPTION LICENSE - SINGLE DEVELOPER","A1TPR","SINGLE TRADING PARTNER ROYALTY-FREE LICENSE","AENTP","ENTERPRISE LICENSE","AINDI","INDIE LICENSE","ARFSG","SINGLE GATEWAY - ROYALTY-FREE","ASITE","SITE LICENSE","ATEAM","TEAM LICENSE","ASRRF","ROYALTY-FREE LICENSE - SERVER DEPLOYMENT","AY001","1 CONNECTION CLOUD SUBSCRIPTION","AY002","2 CONNECTION CLOUD SUBSCRIPTION","AY005","5 CONNECTION CLOUD SUBSCRIPTION","AY010","10 CONNECTION CLOUD SUBSCRIPTION","AY025","25 CONNECTION CLOUD SUBSCRIPTION","AY050","50 CONNECTION CLOUD SUBSCRIPTION","AY100","100 CONNECTION CLOUD SUBSCRIPTION","AY999","UNLIMITED CONNECTION CLOUD SUBSCRIPTION","B1CPU","SINGLE CPU SERVER LICENSE (*)","B2CPU","TWO CPU SERVER LICENSE (*)","B4CPU","FOUR CPU SERVER LICENSE (*)","B8CPU","EIGHT CPU SERVER LICENSE (*)","BXCPU","SINGLE SERVER LICENSE (UNLIMITED CPUs) (*)","C0000","SINGLE COMPONENT LICENSE","F0000","SINGLE COMPONENT LICENSE","P1CPU","SINGLE CPU SERVER LICENSE","P1DEV","SINGLE DEVELOPER LICENSE - NO DEPLOYMENT","P1MAC","SINGLE WORKSTATION LICENSE","P1TPR","SINGLE TRADING PARTNER LICENSE","P2CPU","TWO CPU SERVER LICENSE","P2STD","BIZTALK STANDARD LICENSE","P4CPU","FOUR CPU SERVER LICENSE","P8CPU","EIGHT CPU SERVER LICENSE","PSTRT","STARTER PACK LICENSE","S1CPU","SINGLE CPU LICENSE","S1DEV","SINGLE DEVELOPER LICENSE - NO DEPLOYMENT","S1DSK","SINGLE DEVELOPER NO DEPLOYMENT - DESKTOP LICENSE","S1NTR","SINGLE DEVELOPER LICENSE - INTERNAL DEPLOYMENT ONLY","S1MAC","SINGLE MACHINE LICENSE","S1MER","SINGLE MERCHANT LICENSE","S1PER","PERSONAL LICENSE","S1SRG","SINGLE GATEWAY - SINGLE SERVER","S1SUB","SINGLE SERVER LICENSE - UNLIMITED CONNECTIONS","E1SUB","SINGLE SERVER LICENSE - UNLIMITED CONNECTIONS","S2SRV","2 SERVER LICENSE","SR001","1 USER LICENSE WITH REMOTE ACCESS","SR005","5 USER LICENSE WITH REMOTE ACCESS","SR010","10 USER LICENSE WITH REMOTE ACCESS","SR025","25 USER LICENSE WITH REMOTE ACCESS","SR050","50 USER LICENSE WITH REMOTE ACCESS","SR100","100 USER LICENSE WITH REMOTE ACCESS","SR999","UNLIMITED USER LICENSE WITH REMOTE ACCESS","E1DEV","SINGLE DEVELOPER LICENSE - NO DEPLOYMENT","E1NTR","SINGLE DEVELOPER LICENSE - INTERNAL DEPLOYMENT ONLY","E1SRV","SINGLE SERVER LICENSE","E1DSK","SINGLE DEVELOPER NO DEPLOYMENT - DESKTOP LICENSE;","E1MAC","SINGLE MACHINE LICENSE","EM010","10 MACHINE LICENSE","T1DEV","SINGLE DEVELOPER LICENSE - NO DEPLOYMENT","T1NTR","SINGLE DEVELOPER LICENSE - INTERNAL DEPLOYMENT ONLY","T1SRV","SINGLE SERVER LICENSE","T1DSK","SINGLE DEVELOPER NO DEPLOYMENT - DESKTOP LICENSE;","T1MAC","SINGLE MACHINE LICENSE","G1DEV","SINGLE DEVELOPER LICENSE - NO DEPLOYMENT","G1NTR","SINGLE DEVELOPER LICENSE - INTERNAL DEPLOYMENT ONLY","G1SRV","SINGLE SERVER LICENSE","G1DSK","SINGLE DEVELOPER NO DEPLOYMENT - DESKTOP LICENSE;","G1MAC","SINGLE MACHINE LICENSE","S1DWK","SINGLE DEVELOPMENT WORKSTATION","E1DWK","SINGLE DEVELOPMENT WORKSTATION","T0000","SINGLE PROTOCOL LICENSE","G0000","SINGLE PROTOCOL LICENSE","Y0000","ONE YEAR SUBSCRIPTION","A1NTR","SINGLE DEVELOPER LICENSE - INTERNAL DEPLOYMENT ONLY","F1NTR","SINGLE DEVELOPER LICENSE - INTERNAL DEPLOYMENT ONLY","C1NTR","SINGLE DEVELOPER LICENSE - INTERNAL DEPLOYMENT ONLY","D1NTR","SINGLE DEVELOPER LICENSE - INTERNAL DEPLOYMENT ONLY","SSDEV","SSIS DEVELOPMENT LICENSE","DYSTD","SINGLE SERVER SUBSCRIPTION" };
    // When characters 6 and 7 are "SU" or "ZU", the code starts at offset 11 instead of 5, so such
    // text must be at least 16 characters long or Substring throws.
    if ((licenseText.Length>6)&&((licenseText[6]=='S')||(licenseText[6]=='Z'))&& (licenseText[7]=='U')) { codeStart=8+3; }
    string code=licenseText.Substring(codeStart,codeLength);
    for (int i=0;i<names.Length;i+=2) {
     // Matching goes through StringUtil.yr, and the loop returns on the first match.
     if (StringUtil.yr(names[i],code)) {
      return names[i+1];
     }
    }
   }
   return null;
  }
  /// <summary>
  /// Returns false for every input, so the static constructor never marks the cached info through
  /// c(false).
  /// </summary>
  private static bool IsSerialRevoked(string serial)
  {
   bool revoked=false;
   return revoked;
  }
  #endregion
  #region properties
  #region properties private
  /// <summary>
  /// Used only through StringUtil.LX as the key for decrypting callerEntries values.
  /// </summary>
  private static readonly byte[] cipherKey= { 0x50,0x4c,0x41,0x43,0x45,0x48,0x4f,0x4c,0x44 };
  #endregion // properties private
  #region properties static private
  /// <summary>
  /// Even indexes are hashed caller keys compared with IsCallerTrusted's SHA-512 strings. Odd
  /// indexes are encrypted comma-separated type-name lists, where a trailing '*' allows prefix
  /// matches.
  /// </summary>
  private static readonly string[] callerEntries=new string[56] {"7MkJ3dctlQkyxSyhmXPg/APmkqbq5Xiw913lF6MSkADBbbgQkTyhxArZbTf7mC2bNyRLs9FNwQNJdtGZATIDPA==","SRgBa7509JcS8Tv8omQVeyf0eo8o8GQT4T3+SoOOEQ+8L5Iy8581ZVLTZX8PT14ysj+uWbV3G0WydU3B6wvNYg==", "Bq5Rn4BHLArF3OxYkZVdnIFGk13G52wRpcJifbdkY2DmyD42AA4JUb0UAEGWMHIl1MtB6uqPF3dP4ITOtAvP0A==","SRgBa7509JcS8Tv8omQVeyf0eo8o8GQT4T3+SoOOEQ+8L5Iy8581ZVLTZX8PT14ysj+uWbV3G0WydU3B6wvNYg==", "74sKPpYseuuBq2JRDAGornPuXvQ1hSuU/4yC/Bblgzex8Jq9dALE1MfzcXTh/ROXzu9xtQU8ahKQpz4H3ZgzRw==","n52wYOAUWlpR+1Jfvle1KUN5MyYx+yYan50A5p8IHpS1Bh3fTtNi93ZWxaJe2WENTYbYFB6duxrSKYZI8agVvrI/rlm1dxtFsnVNwesLzWI=", "TYQLoHiAY5+JFeQLzoUNc7s7CcZzDu/z2rgkWQZK1NoOWqYhMwqZTOtyUjb7HZfsjBL2uGoj6EffKGGMutkNOg==","N0Z6drrwn543hjNIOciRSNNnOnpUcAhFp/gnJErfJPA=", "I1mrRYa0h4F20vdNsPm8fsFGj2PcFiYYCK0X30kP79wk6zWQTbqvKjJpgZCg5dCKsuOJV5Mw0gs8kxVhFzcZgA==","SIAjDiAzH/HK9q7VSqPQgRpU/qJk751J4u0Ndx4Xsyk=", "TEm7Aa7p84Cz4R1BWgZf/1OvTUizTNmRPr9CxaWHQrNnZyJRQdFANFlOgfGZCZIRS4CKlZZE/c3jdiyxLx3xWA==","TltAtrHRhADpecAPDgeolA==", "cqmaB5n9XLOUEnwjmwglF5GabwyYDilkXkdskSlRBoiRyioENCvjWOjFOp9igMVWfBtea8pOsQ9Qm9IXudVwwQ==","2XENBufEaKnHqW4a/oFR5gL0jfiqSHo4dYUt/gvZLX8=", "XtHxi3e4EEw50vAc9YcQLHsUXJmSZrsQMa26jq723QTKt8mW7oJt0oigqWJBkJz85iEwMvnhTJYwIE6joMQ/iw==","OUAJEhmMFXeBAgaj9jHjUizxCUIS5D3Ac4gZtP/NuNUg/oiaW8MFzn9wlStCLAyvorSjWznqdzVxPy2PARJJnms0qmnTPWrpCmE6f2pcEaI7BBk4WVVHXvfdki4ixTGM", "MEunMsRffFDRLWSvRcVO+yP9tjCTfr2fSNORF4o3V5drzdIHffg6Z74WolnWzlBajRNo75maC84L4lsJM+fHlA==","CNnSQwHxsfeGwtpowmumbQ==", "p2aAwBVeVyiWnztkp3enbBDRC6WFCdM74IqR3p6Kh9eMp0vqcvjHdQE9XQgvbzPX3Ue3lG4onYXWwlI976COtQ==","6fX7n8aPFzOyxTx/orpIJDtnE2Q6bFTqtHjRgDiL/550ZtaTT55/Fk1k3FBnKMRjZ6lsH9ainCPpIGWN7d4egA==", "ZMDk+yoVf+4OpWJ6RRXKJlyKltP2a72CIGjpBTBHXFBNB/ZcfSrc+FRfQ7sEY2pxUkVLDWl/fd/aN4FpOeJkMQ==","CtxLWynT6vBKKzEL9vuFH9hmWZLnx+0LcndBTk0vrcZ0DrVAvT/JTKIgusO2h8Koi2IJIMCtIz72hZ3QE5JFuQ==", "UsGmKexyxvpuKadhUsDvUX+UOW0+GOukpN3tl0pN5NP+jHMY2shuaxi/kxZrP6xvDrz2FSCRq3rBAMcf9QfL6Q==","xwxMbZ9DCT3+jt9B5uAW+00R7FojZdFdtGuaD0sKlrnej0Y+uMBU1Jhkcb6eymm7d7Cut4f2441M40N2UVmTvA==", "UADirJUg/yhZ6G1VktMrpu4sxHnuoRIh2FAolr2RVpaxMkS0F2W1kQU7/PtOz6chadhwGwM0Z/XMUtustvtchQ==","M4L/sWUPMGSaQHKQHzM1AbI/rlm1dxtFsnVNwesLzWI=", "sIHGhoscrXPwGBbRqOkmlMhflA5E7GugXhynlYnVLSjj96Cs+3vyc/8WNbB7EJAsD/GQfiWS7NyHAuI1DRgg0g==","W5vmciHLwU8QXFOzOobocjOQBPr37DSSJWxrGahWHRhtbuCyPw083LcLtQqYLAHy95wlCYpvkfTqlZPxlxvL2zFjeF65+HP0nrDMDOttAedOZEMqp0a+l4gduK680wQj","RfJ1EANppsgkxwERtrXD7P932PUds+zYJ+tAxXQxIk1PU6bXKIA0QssWqtxi8hyeekCHM4VMQC/wVCQXs8/ySg==", "UmhIEDKcOJa8v724Y5D9uJZCokgjSKcxoGhHHBnJ0LJVquhmkChfpdTb1RGtgp7cbcFuWUvo/siRh4YXj1x6WnR3hM6DAVrYkIeBglbWvipAt02rzEi+GmufD6DNdgJJ","izd5SrK64+u3o7NeVRZycDaz8KwcybKdi3jF5yYMzMrp1aFz/g4pnkMSt5meHDLF6yd22B1ZvFbsv6lL81OlSQ==", "4wZKWvhL8Av2Ma0ujLuljEBnEEQ+LCRcag+IH7V/H0lV8d50UKT8EKxK5Iw7wK/KCfiMx3Uig2uD9NxuSiv5/T89G+WWDxJxmr2qFfoV0PtwV+XBVTv6USUu6xHOn9yInFAIGCf0tszkWbIcvj2NTA==","zcTLecUd+uoPLFFlDoPh4Hp9H08UUWBXPXP1nyM8KTIEpVMps2an02cd0AcDrCMsDWWJi63QcIagyNnH+rKi2A==", "1VbjLFO6XPR0KYs9i/8lRKwKmzEnkNgxrNiLBlKH6HZtfGG5USG+hIm6A5F26W0wU/JdMaAbqbYoVT6AGyN9tg==","AjDGJRcTbcxWGh1YdBsE0I2xqg0GTQCtnyV8Io08Y80XWhuPFlC5W/yh03JsibqUehQU7gcO0U8sYZC1YduW3A==", "GAq/g3BYT+I3/WHLZUlCo2EavdC+hzLPvLoV3tfw8IiSN+ucZAI43ly1LcgTAeaCIYkHKImJZ6gINl2HxKWLLw==","uBT2+d5zrUotStW6hz2IlZHtj6HVHxsE+izHq8tQgkEfidiLGju6XeA4EG3dEGe1NeWdN15q/B/0dhRyeki7JA==","BkBZoP1154HczhOTm8fRwa1852Mr6d8+zcJoHQuJXKcbze6tgVyj4vtFG0Jb4obrdH3LwZ+pAVxPRp1KrXy7LRljmrPxAZwWCiAlvAeXIoE=", "LNvotT9USjUDGkIotJ7Tm8pBomfU2fGQnfwBA9SCNj12OBlBV/zARgbzo9/dUD6s1i2dbr8aDT7kUsESyeKNEw==","p6lMAN5kVruLwadWPBll9O90/4sNh9gYeX0JHbhI5Xg=", "AKnDTNCpnSHXGiRKE2g3pgmd7RBS3cnnEibmhS5mJBPPnXPxs4EhZcBPyZKuCCMRdtfjp0ClaA9hSTv5Y0K0AQ==","5Ln+gRgxD/+dQtSmEmF8RNel0MZB5sIdMt3v7gspVL8=", "3yxS7fcjDun2jklV09wrXQC+cZK/NP/VzzY6SLnni/D11kb0VHTwMpQb2Hv6IaLgyJMtON7N46KkizrsbA0kmw==","zBLXGIDbBLcQ5X0fXg5BU7I/rlm1dxtFsnVNwesLzWI=", "F13jZ6Z1CVHp3tJMdNBe9PgQEM65YK9/M0hFIXwFBoqrqFToirTVZf5IdgipDcux8c/PlLwUsD6dDmRBzr6+7g==","TDePTFBvzoqaSbSO0VqTEEKXUcUZjWYY4n9Pdq7pbjmCx+ClYjaoFzmgi6Y31dwusk/W67uWFV+dwG8NChZP1zTEHsHDMXhJSOZ9luO9z+Z3sK63h/bjjUzjQ3ZRWZO8", "+LE+0BC76xoBTn9P7+GGCDhvNf0clP0XGDAztw4DNtTjtMdaAwdQvFpAcGJIQPMfD8vlAfCWwTlHSlmCPPxlrQ==","Ns7QU4QxpSgiJT/IiC6pQLZL7QkFaXkP+w4vUMaHkSE=", "2Oo73bd/SO9T3hvM3BnJviH0wxn9MjyE/G+STUmSjUUeRWBJ9YeSmYeiNqp6MYHlXc9pAKaQKJEgFSwB+p9C0w==","qrvHH5S1E3Cgx6FZWo/VMf93Mxc6vE6HE7apG0SYZNE=", "VoaDtRooqd5Bo/oz12jfKNN21v5m336vfqyN/GpOEvYvUz7sjJfMXLr0sqtDsE+DpLMPH3XLHjtQaaNdXS3Kwg==","FMO/13rXWNiMCi9UZftvZgwb2KS1oTEMB0VkKnx8D7s=", "GaRP+1oXUfuJHrKKban7FKGeFz0Ff7pDJtAu1XetNDSLM84rv+LaFdoM3vyukdHbjfR8+7n5+7rDupqDOwkeng==","eugy8bush2IOn33Z+aPY/A==", "ZMwbc/MiL/v/htp+To7CvF7v4y6wZWA73/UhOrENVp0hB0TSfx0j7Vh3B1SnrCIf+e/a0JiZtexEudMjsfs/rw==","xllxIRITIfMDO29K6wVuEcEvhaLjshfsUyYlNNFFt5uw86ZWsA1ysEREkQP92JQlsj+uWbV3G0WydU3B6wvNYg=="};
  /// <summary>
  /// Built once in the static constructor and only read afterwards, by IsCallerTrusted.
  /// </summary>
  private static Hashtable trustedCallers=null;

  /// <summary>
  /// Set once in the static constructor and returned by GetLicenseInfo.
  /// </summary>
  private static LicenseInfo licenseInfo;
  #endregion // properties static private
  #endregion
  }

}
