/*
 * Maps a user-facing host name to a catalogue object. Resolve finds the name's position in
 * HostNames and reads the internal key at the same position in hostKeys. CreateHost then turns
 * that key into a new catalogue instance, which Resolve wraps in ResolvedHost. The static
 * constructor fills both arrays, and they are linked only by index, so they must stay aligned. An
 * unknown name yields null.
 */
using System;

namespace rds210v {
internal class HostRegistry {
  public static readonly string[] HostNames;

  private static readonly string[] hostKeys;
  /// <summary>
  /// Matching is case-insensitive under the current culture, and a null name matches nothing and
  /// returns null. Example: "CloudHub" matches index 1, whose key "datahubh" builds a
  /// DataHubCatalogue.
  /// </summary>
  public static ResolvedHost Resolve(string name)
  {
    int index = -1;
    for (int i = 0; i < HostNames.Length; i++) {
      if (HostNames[i].Equals(name, StringComparison.CurrentCultureIgnoreCase)) {
        index = i;
        break;
      }
    }
    IHostCatalogue host;
    ResolvedHost result;
    bool found = !(index == -1);
    if(!found){
      result = (null);
    }else{
      host = CreateHost(hostKeys[index]);
      // From this line on, found is true when CreateHost returned null, so the flag's meaning is
      // inverted in this branch.
      found = !((host != (null)));
      if(found){
        result = (null);
      }else{
        result = new ResolvedHost(host);
      }
    }
    return result;
  }
  /// <summary>
  /// Every key in hostKeys has a branch below. Through Resolve, the null fallback is reached only
  /// if the two tables are edited out of step.
  /// </summary>
  private static IHostCatalogue CreateHost(string key)
  {
    IHostCatalogue host;
    bool other = !((("ado").Equals(key, StringComparison.CurrentCultureIgnoreCase)));
    if(!other){
      host = new AdoCatalogue();
    }else{
      other = !(("datahubh").Equals(key, StringComparison.CurrentCultureIgnoreCase));
      if(!other){
        host = new DataHubCatalogue();
      }else{
        other = !(("odatah").Equals(key, StringComparison.CurrentCultureIgnoreCase));
        if(!other){
          host = new ODataHostCatalogue();
        }else{
          other = !(("synch").Equals(key, StringComparison.CurrentCultureIgnoreCase));
          if(!other){
            host = new SyncCatalogue();
          }else{
            other = !(("connector").Equals(key, StringComparison.CurrentCultureIgnoreCase));
            if(!other){
              host = new ConnectorCatalogue();
            }else{
              other = !(("xls").Equals(key, StringComparison.CurrentCultureIgnoreCase));
              if(!other){
                host = new XlsCatalogue();
              }else{
                other = !(("rssis").Equals(key, StringComparison.CurrentCultureIgnoreCase));
                if(!other){
                  host = new RssisCatalogue();
                }else{
                  other = !(("bt").Equals(key, StringComparison.CurrentCultureIgnoreCase));
                  if(!other){
                    host = new BtCatalogue();
                  }else{
                    host = (null);
                  }
                }
              }
            }
          }
        }
      }
    }
    return host;
  }

  static HostRegistry()
  {
    string[] names = new string[8];
    names[0] = ("ado");
    names[1] = ("cloudhub");
    names[2] = ("apiserver");
    names[3] = ("sync");
    names[4] = ("arcesb");
    names[5] = ("xls");
    names[6] = ("rssis");
    names[7] = ("bt");
    HostNames = names;
    names = new string[8];
    names[0] = ("ado");
    names[1] = ("datahubh");
    names[2] = ("odatah");
    names[3] = ("synch");
    names[4] = ("connector");
    names[5] = ("xls");
    names[6] = ("rssis");
    names[7] = ("bt");
    hostKeys = names;
  }
}
}
