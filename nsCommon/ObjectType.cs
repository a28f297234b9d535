using System;
using System.IO;

namespace nsCommon{

  // trieda reprezentuje typ objektu - instancii triedy
  public class ObjectType : IEquatable<ObjectType>{
    private string _dllPath;
    private string _dllName; 
    private string _className;

    // konstruktor
    public ObjectType(string dllPath, string dllName, string className){
      _dllPath = dllPath;
      _dllName = dllName;
      _className = className;
    }//ObjectType

    // metóda vracia verejné premenné triedy pomocou vlastností
    // cesta a názov knižnice objektu, názov objektu
    // možnosť zmeniť verejnú premennú triedy ak treba
    public string DllPath{
      get { return _dllPath; }
      set { _dllPath = value; }
    }//DllPath

    public string DllName{
      get { return _dllName; }
      set{ _dllName = value; }
    }//dllName    

    public string ClassName{
      get { return _className; }
      set{ _className = value; }
    }//ClassName

    // metóda vytvarí reťazec objektu 
    public string Encoded {
      get {
        try {
          string dllPathAlias;
          if (DllPath == nsCommon.ThisApplication.ApplicationPath)
            dllPathAlias = "$app";
          else if (DllPath == nsCommon.ThisApplication.FrameworkPath)
            dllPathAlias = "$frm";
          else throw new Exception("Neštandardná cesta knižnice (DLL) obsahujúcej skúmaný objekt");

          return dllPathAlias + "\\" + DllName + "@" + ClassName;
        }
        catch (Exception e) {
          // The inner message is appended so the caller sees both causes.
          throw new Exception("Chyba pri transformovaní typu objektu na reťazec\n\n" + e.Message);
        }
      }
    }//Encoded

    // metóda vracia typ objektu reprezentovaný triedou ObjectType z objektu danej triedy
    public static ObjectType GetFrom(Object obj) {
      try {
        string dllName    = obj.GetType().Assembly.ManifestModule.Name;
        string fullName   = obj.GetType().Assembly.ManifestModule.FullyQualifiedName;
        // Path is the full file name minus the library name, so it keeps its trailing separator,
        // e.g. "C:\App\Lib.dll" gives "C:\App\".
        string dllPath    = fullName.Substring(0, fullName.Length - dllName.Length);
        string nameSpace  = obj.GetType().Namespace;  
        string nameClass  = obj.GetType().Name;  
        
        // Only the application and framework folders have text aliases. Any other location is
        // mapped to the framework folder if a file with that name exists there; otherwise it is
        // rejected.
        if (dllPath != nsCommon.ThisApplication.ApplicationPath) {
          if (System.IO.File.Exists(nsCommon.ThisApplication.FrameworkPath + dllName))
            dllPath = nsCommon.ThisApplication.FrameworkPath;
          else
            throw new Exception("Neštandardná cesta knižnice (DLL) obsahujúcej skúmaný objekt");
        } 
                          
        return new ObjectType(dllPath, dllName, nameSpace + "." + nameClass);
      }
      catch (Exception e) {
        throw new Exception("Chyba pri zisťovaní typu objektu\n\n" + e.Message);
      }
    }//GetFrom

    // metóda vracia typ bázového objektu reprezentovaný triedou ObjectType z objektu danej triedy
    public static ObjectType GetBaseFrom(Object obj) {
      try {
        Type tBase = obj.GetType().BaseType;       //ziskat bazny typ
        object oBase = null;

        if(tBase != null){
          // Needs a public parameterless constructor on the base type, or this call throws.
          oBase = Activator.CreateInstance(tBase); //vytvorit instanciu bazoveho objektu
        }
        else throw new Exception("Dany objekt nema predka (base)\n");
 
        return GetFrom(oBase);
      }
      catch (Exception e) {
        throw new Exception("Chyba pri zisťovaní typu objektu\n\n" + e.Message);
      }
    }//GetBaseFrom

    // metóda vracia objekt z typu daného reťazcom
    public static ObjectType Decode(string objectType) {
      try {
        // Input shorter than four characters throws here and is rewrapped below.
        string dllPathAlias = objectType.Substring(0,4);
        string dllPath;

        if (dllPathAlias == "$app")
          dllPath = nsCommon.ThisApplication.ApplicationPath;
        else if (dllPathAlias == "$frm")
          dllPath = nsCommon.ThisApplication.FrameworkPath;
        else throw new Exception("Neznámy alias cesty knižnice");

        // Library name is the text before the first "@" with the alias prefix removed; input
        // without "@" throws.
        string dllName    = objectType.Substring(0, objectType.IndexOf("@")).Replace("$app\\","").Replace("$frm\\","");
        string className  = objectType.Substring(objectType.IndexOf("@")+1);

        return new ObjectType(dllPath, dllName, className);
      }
      catch (Exception e) {
        throw new Exception("Chyba pri dekódovaní typu objektu\n\n" + e.Message);
      }
    }//Decode

    // metódy IEquatable rozhraní

    public override Int32 GetHashCode() { 
      // Uses the same fields as Equals, so equal values get equal hashes.
      return (DllPath + ClassName).GetHashCode(); 
    } 

    public override bool Equals(object obj) {
      if (obj == null || !(obj is ObjectType)) return false;
      else return Equals((ObjectType)obj);
    }

    public Boolean Equals(ObjectType objectType) {
      if (objectType == null) return false;
      // The program is built as one assembly, so the class name decides and the library name is not compared.
      return ((DllPath == objectType.DllPath) && (ClassName == objectType.ClassName));
    }

    public static Boolean operator == (ObjectType a, ObjectType b) {
      if (ReferenceEquals(a, b)) return true;
      // Casting to object avoids calling this operator again.
      if (((object)a == null) || ((object)b == null)) return false;
      return a.Equals(b);
    }

    public static Boolean operator != (ObjectType a, ObjectType b) {
      return !(a == b);
    }
  }
}
