/*
 * Lets a designer give each component a ';' list of property paths and a matching list of resource
 * names, then copies strings between those properties and compiled resources, a .resx file, a SQL
 * Localization table or the clipboard. Each bulk operation walks the components stored in
 * resourceNames and pairs the i-th property with the i-th resource name.
 * CheckPropertyAndResourceNames is run first and throws when the counts differ or a property is
 * not a read-write string. FindProperty resolves dotted paths by reflection. Names get
 * resourcePrefix unless they contain ':'.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using System.Drawing;

/// <summary>
/// ProvideProperty adds PropertyName and ResourceName to every component CanExtend accepts. The
/// designer reaches them through the Get/Set method pairs matched by name.
/// </summary>
[ProvideProperty("PropertyName", typeof(object))]
[ProvideProperty("ResourceName", typeof(object))]
[Designer(typeof(LocalizerDesigner))]
internal sealed class ResourceLocalizer : Component, IExtenderProvider, ISupportInitialize {
  /// <summary>
  /// Filled on first successful read by ConnectionString and null until then.
  /// </summary>
  private string _connectionString;
  /// <summary>
  /// Both tables are keyed by the extended component. A key stays once set, even if its value is
  /// cleared, and only the keys of resourceNames drive the bulk operations.
  /// </summary>
  private Hashtable propertyNames = new Hashtable();
  private Hashtable resourceNames = new Hashtable();
  private string resourcePrefix = ""; //the prefix for generated resources
  private string resourceSource = ""; //the name of the compiled resource source file

  public ResourceLocalizer() {
  }

  public ResourceLocalizer(IContainer container) {
    container.Add(this);
  }

  //implement iextenderprovider
  public bool CanExtend(object extendee) {
    // Any component can be extended except another ResourceLocalizer.
    return (extendee is IComponent) && (extendee.GetType() != typeof(ResourceLocalizer));
  }

  public string GetPropertyName(object obj) {
    // Unset or null entries read as empty, so callers can Trim without a null check.
    if ((propertyNames.Contains(obj)) && (propertyNames[obj] != null)) {
      return (string)propertyNames[obj];
    } else {
      return "";
    }
  }

  public void SetPropertyName(object obj, string value) {
    propertyNames[obj] = value;
  }

  public string GetResourceName(object obj) {
    if ((resourceNames.Contains(obj)) && (resourceNames[obj] != null)) {
      return (string)resourceNames[obj];
    } else {
      return "";
    }
  }

  public void SetResourceName(object obj, string value) {
    resourceNames[obj] = value;
  }

  [DefaultValue("")]
  public string ResourcePrefix {
    get {
      return resourcePrefix;
    }
    set {
      resourcePrefix = value;
    }
  }

  [DefaultValue("")]
  public string ResourceSource {
    get {
      return resourceSource;
    }
    set {
      resourceSource = value;
    }
  }

  /// <summary>
  /// Gives trimmed ';'-separated paths: " Text ; Font.Name" gives ["Text", "Font.Name"]. With
  /// nothing set, a type with a Text property gets ["Text"], otherwise one with Caption gets
  /// ["Caption"], otherwise the result is empty. Empty parts are kept, so "Text;" yields two
  /// entries.
  /// </summary>
  public string[] GetPropertyNames(IComponent comp) {
    //get from propertyname (must have)
    string s = GetPropertyName(comp).Trim();
    //if nothing for component found: try text or caption
    if (s == string.Empty) {
      if (comp.GetType().GetProperty("Text") != null) {
        s = "Text";
      } else if (comp.GetType().GetProperty("Caption") != null) {
        s = "Caption";
      }
    }
    //split it
    if (s != string.Empty) {
      string[] propertyNames = s.Split(';');
      //trim it
      for (int i = 0; i < propertyNames.Length; i++) {
        propertyNames[i] = propertyNames[i].Trim();
      }
      return propertyNames;
    }
    return new string[] { };
  }

  /// <summary>
  /// There is no default here: an unset resource name gives an empty array, which makes the check
  /// return false.
  /// </summary>
  public string[] GetResourceNames(IComponent comp) {
    //get from resourcename (must have)
    string s = GetResourceName(comp).Trim();
    //split it
    if (s != string.Empty) {
      string[] resourceNames = s.Split(';');
      //trim it
      for (int i = 0; i < resourceNames.Length; i++) {
        resourceNames[i] = resourceNames[i].Trim();
      }
      return resourceNames;
    }
    return new string[] { };
  }

  public bool CheckPropertyAndResourceNames(IComponent comp, bool throwException) {
    string[] propertyNames = GetPropertyNames(comp);
    string[] resourceNames = GetResourceNames(comp);
    return CheckPropertyAndResourceNames(comp, throwException, propertyNames, resourceNames);
  }

  /// <summary>
  /// Returns true only when resource names exist, their count equals the property count, and each
  /// path resolves to a readable, writable string property. Count and type errors throw when
  /// throwException is set.
  /// </summary>
  private bool CheckPropertyAndResourceNames(IComponent comp, bool throwException, string[] propertyNames, string[] resourceNames) {
    //if we have resource-names we check the rest
    if (resourceNames.Length > 0) {
      //count of resourcenames must be equal to count of propertynames
      if (propertyNames.Length != resourceNames.Length) {
        if (throwException) {
          throw new Exception("The number of the property names doesn't equal the number of resource names.");
        }
        return false;
      }
      //for each propertyname
      foreach (string s in propertyNames) {
        object instance;
        PropertyInfo prop;
        //find it
        if (!FindProperty(comp, s, out instance, out prop)) {
          return false;
        }
        //must be readable and writable and of type string
        if (prop == null) {
          if (throwException) {
            throw new Exception("The property " + s + " does not exist.");
          }
          return false;
        }
        if ((!prop.CanRead) || (!prop.CanWrite)) {
          if (throwException) {
            throw new Exception("The property " + s + " has to be readable and writable.");
          }
          return false;
        }
        if (prop.PropertyType != typeof(string)) {
          if (throwException) {
            throw new Exception("The property " + s + " has to be a string.");
          }
          return false;
        }
      }
      return true;
    }
    return false;
  }

  /// <summary>
  /// Walks a dotted path one segment at a time. For "Parent.Text" it reads Parent from
  /// rootInstance, then looks up Text on the runtime type of that value. On success, instance is
  /// the object owning the last property.
  /// </summary>
  private static bool FindProperty(object rootInstance, string propertyName, out object instance, out PropertyInfo propertyInfo) {
    if (rootInstance == null) {
      throw new ArgumentNullException("comp");
    }
    if (propertyName == null) {
      throw new ArgumentNullException("propertyName");
    }

    instance = rootInstance;
    while (true) {
      int index = propertyName.IndexOf('.');
      if (index == -1) {
        break;
      }
      string name = propertyName.Substring(0, index);
      propertyInfo = instance.GetType().GetProperty(name);
      if (propertyInfo == null) {
        return false;
      }
      instance = propertyInfo.GetValue(instance, null);
      propertyName = propertyName.Substring(index + 1);
    }
    propertyInfo = instance.GetType().GetProperty(propertyName);
    return (propertyInfo != null);
  }

  /// <summary>
  /// Unlike the check, both accessors throw when the path does not resolve.
  /// </summary>
  private static object GetPropertyValue(object rootInstance, string propertyName) {
    object instance;
    PropertyInfo p;
    if (!FindProperty(rootInstance, propertyName, out instance, out p)) {
      throw new Exception(string.Format("Property {0} not found.", propertyName));
    }
    return p.GetValue(instance, null);
  }

  private static void SetPropertyValue(object rootInstance, string propertyName, object value) {
    object instance;
    PropertyInfo p;
    if (!FindProperty(rootInstance, propertyName, out instance, out p)) {
      throw new Exception(string.Format("Property {0} not found.", propertyName));
    }
    p.SetValue(instance, value, null);
  }

  /// <summary>
  /// With prefix "Main.", "Title" becomes "Main.Title", while "Common:OK" is used unchanged.
  /// </summary>
  private string BuildActualResourceName(string resourceName) {
    //if it contains a ':' we will not prefix
    if (resourceName.IndexOf(':') != -1) {
      return resourceName;
    }
    return resourcePrefix + resourceName;
  }

  /// <summary>
  /// Reads from the compiled resources named by ResourceSource in the given assembly. GetString
  /// looks names up for the current UI culture and returns null for a missing name, which leaves
  /// the property as it is.
  /// </summary>
  public void Execute(Assembly assembly) {
    ResourceManager resourceManager = new ResourceManager(this.resourceSource, assembly);
    foreach (IComponent comp in resourceNames.Keys) {
      Execute(resourceManager, comp);
    }
  }

  private void Execute(ResourceManager resourceManager, IComponent comp) {
    string[] propertyNames = GetPropertyNames(comp);
    string[] resourceNames = GetResourceNames(comp);
    if (CheckPropertyAndResourceNames(comp, true, propertyNames, resourceNames)) {
      int maxValue = resourceNames.Length;
      for (int i = 0; i < maxValue; i++) {
        string actualResourceName = BuildActualResourceName(resourceNames[i]);
        string s = resourceManager.GetString(actualResourceName);
        //empty resource values will be skipped to preserve original values
        if (s != null && !string.Empty.Equals(s)) {
          SetPropertyValue(comp, propertyNames[i], s);
        }
      }
    }
  }

  /// <summary>
  /// Loads the whole .resx file into a name-to-value table, so later steps can look entries up or
  /// keep them.
  /// </summary>
  private Hashtable ReadResX(string fileName) {
    Hashtable oldResources = new Hashtable();
    using (ResXResourceReader reader = new ResXResourceReader(fileName)) {
      foreach (DictionaryEntry entry in reader) {
        oldResources.Add(entry.Key, entry.Value);
      }
    }
    return oldResources;
  }

  private void WriteResX(string fileName, Hashtable table) {
    List<string> sortedKeys = new List<string>();
    foreach (string key in table.Keys) {
      sortedKeys.Add(key);
    }
    // Sorting with the default string comparison gives the same entry order in the file for the
    // same set of keys.
    sortedKeys.Sort();

    using (ResXResourceWriter newWriter = new ResXResourceWriter(fileName)) {
      foreach (string key in sortedKeys) {
        // Values go in as they are, so a non-string resource kept from the old file (an image)
        // is written back with its type.
        newWriter.AddResource(key, table[key]);
      }
    }
  }

  /// <summary>
  /// Each mapped property takes the .resx entry with its prefixed name. An absent or empty entry
  /// leaves the property unchanged.
  /// </summary>
  public void OpenResX(string fileName) {
    //read the old resources
    Hashtable oldResources = ReadResX(fileName);
    foreach (IComponent comp in resourceNames.Keys) {
      string[] propertyNames = GetPropertyNames(comp);
      string[] resourceNames = GetResourceNames(comp);
      if (CheckPropertyAndResourceNames(comp, true, propertyNames, resourceNames)) {
        int maxValue = resourceNames.Length;
        for (int i = 0; i < maxValue; i++) {
          string actualResourceName = BuildActualResourceName(resourceNames[i]);
          string s = (string)oldResources[actualResourceName];
          if (s != null && !string.Empty.Equals(s)) {
            SetPropertyValue(comp, propertyNames[i], s);
          }
        }
      }
    }
  }

  public void SaveResX(string fileName) {
    //read the old resources
    Hashtable oldResources = ReadResX(fileName);
    //new list of resources we want to save, initialized from existing items not handled by the Localizer
    Hashtable newResources = new Hashtable();
    foreach (DictionaryEntry de in oldResources) {
      string name = (string)de.Key;
      // Prefixed entries are dropped here and come back below only if a property still maps to
      // them with a non-empty value. With an empty prefix every name matches, so no old entry
      // survives.
      if (!name.StartsWith(resourcePrefix)) {
        newResources[name] = de.Value;
      }
    }
    //now include the items handled by the Localizer
    foreach (IComponent comp in resourceNames.Keys) {
      string[] propertyNames = GetPropertyNames(comp);
      string[] resourceNames = GetResourceNames(comp);
      if (CheckPropertyAndResourceNames(comp, true, propertyNames, resourceNames)) {
        int maxValue = resourceNames.Length;
        for (int i = 0; i < maxValue; i++) {
          string s = (string)GetPropertyValue(comp, propertyNames[i]);
          // An empty property value is not saved, so its old prefixed entry disappears from the
          // file.
          if (s != null && !string.Empty.Equals(s)) {
            string actualResourceName = BuildActualResourceName(resourceNames[i]);
            newResources[actualResourceName] = s;
          }
        }
      }
    }
    //save our final table to the disk
    WriteResX(fileName, newResources);
  }

  /// <summary>
  /// Shows each mapped property as its unprefixed resource name in angle brackets, e.g. "Title"
  /// gives "&lt;Title&gt;".
  /// </summary>
  public void CloseResX() {
    foreach (IComponent comp in resourceNames.Keys) {
      string[] propertyNames = GetPropertyNames(comp);
      string[] resourceNames = GetResourceNames(comp);
      if (CheckPropertyAndResourceNames(comp, true, propertyNames, resourceNames)) {
        int maxValue = resourceNames.Length;
        for (int i = 0; i < maxValue; i++) {
          string s = "<" + resourceNames[i] + ">";
          SetPropertyValue(comp, propertyNames[i], s);
        }
      }
    }
  }

  /// <summary>
  /// Maps each row's en text to its lang column, looks up each .resx value by its text, and applies
  /// the results as OpenResX does.
  /// </summary>
  public void OpenFromDB(string lang, string fileName) {
    Dictionary<string, string> locDict = new Dictionary<string, string>();
    using (SqlConnection dbConnection = new SqlConnection(ConnectionString)) {
      dbConnection.Open();
      using (SqlCommand dbCmd = dbConnection.CreateCommand()) {
        // Doubling ']' keeps the language name inside one bracketed column name. A null lang gives
        // an empty name.
        string column = (lang ?? string.Empty).Replace("]", "]]");
        dbCmd.CommandText = $"select en, [{column}] from Localization";
        using (SqlDataReader rdr = dbCmd.ExecuteReader()) {
          while (rdr.Read()) {
            string en = rdr.GetString(0);
            // A NULL or non-string translation becomes null. It is still stored, and later leaves
            // the property unchanged.
            string txt = rdr.GetValue(1) as string;
            // Add throws if two rows share the same en text.
            locDict.Add(en, txt);
          }
        }
      }
    }

    Hashtable oldResources = new Hashtable();
    using (ResXResourceReader reader = new ResXResourceReader(fileName)) {
      foreach (DictionaryEntry entry in reader) {
        string txt = null;
        if (locDict.TryGetValue((entry.Value as string), out txt)) {
          oldResources.Add(entry.Key, txt);
        } else {
          // Texts with no row get a fixed marker, which is then applied like a translation.
          oldResources.Add(entry.Key, "*** mssing translation ***");
        }
      }
    }

    foreach (IComponent comp in resourceNames.Keys) {
      string[] propertyNames = GetPropertyNames(comp);
      string[] resourceNames = GetResourceNames(comp);
      if (CheckPropertyAndResourceNames(comp, true, propertyNames, resourceNames)) {
        int maxValue = resourceNames.Length;
        for (int i = 0; i < maxValue; i++) {
          string actualResourceName = BuildActualResourceName(resourceNames[i]);
          string s = (string)oldResources[actualResourceName];
          if (s != null && !string.Empty.Equals(s)) {
            SetPropertyValue(comp, propertyNames[i], s);
          }
        }
      }
    }
  }

  /// <summary>
  /// Applies, for each English text, the column whose text renders widest in an 8.25 pt regular
  /// font. Unmatched .resx entries keep their own text; the rest works as in the other overload.
  /// </summary>
  public void OpenFromDB(string fileName) {
    using (Font font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point)) {
      Dictionary<string, string> locDict = new Dictionary<string, string>();
      using (SqlConnection dbConnection = new SqlConnection(ConnectionString)) {
        dbConnection.Open();
        using (SqlCommand dbCmd = dbConnection.CreateCommand()) {
          dbCmd.CommandText = $"select * from Localization";
          using (SqlDataReader rdr = dbCmd.ExecuteReader()) {
            Dictionary<int, string> languages = null;
            while (rdr.Read()) {
              // The column list is built once from the first row. With no rows it stays null and
              // is not used.
              if (languages == null) {
                languages = GetLanguages(rdr);
              }

              string en = (string) rdr["en"];

              // Use the longest translation
              int max = 0;
              string bestText = en;
              // Each column except Id and HashCode is measured, en included, and non-string values
              // are skipped. Only a strictly wider text wins: en 28 px, de 55 px and fr 55 px give
              // de.
              foreach (var kvp in languages) {
                string txt = rdr[kvp.Key] as string;
                if (!string.IsNullOrEmpty(txt)) {
                  int l = TextRenderer.MeasureText(txt, font).Width;
                  if (l > max) {
                    max = l;
                    bestText = txt;
                  }
                }
              }
              locDict.Add(en, bestText);
            }
          }
        }
      }

      Hashtable oldResources = new Hashtable();
      using (ResXResourceReader reader = new ResXResourceReader(fileName)) {
        foreach (DictionaryEntry entry in reader) {
          string txt = null;
          if (locDict.TryGetValue((entry.Value as string), out txt)) {
            oldResources.Add(entry.Key, txt);
          } else {
            // Use the English text as default
            oldResources.Add(entry.Key, entry.Value);
          }
        }
      }

      foreach (IComponent comp in resourceNames.Keys) {
        string[] propertyNames = GetPropertyNames(comp);
        string[] resourceNames = GetResourceNames(comp);
        if (CheckPropertyAndResourceNames(comp, true, propertyNames, resourceNames)) {
          int maxValue = resourceNames.Length;
          for (int i = 0; i < maxValue; i++) {
            string actualResourceName = BuildActualResourceName(resourceNames[i]);
            string s = (string)oldResources[actualResourceName];
            if (s != null && !string.Empty.Equals(s)) {
              SetPropertyValue(comp, propertyNames[i], s);
            }
          }
        }
      }
    }
  }

  /// <summary>
  /// Maps column ordinal to name, skipping Id and HashCode: columns Id, en, de give {1: en, 2: de}.
  /// </summary>
  private static Dictionary<int, string> GetLanguages(IDataReader rdr) {
    Dictionary<int, string> langDict = new Dictionary<int, string>();

    for (int i = 0; i < rdr.FieldCount; i++) {
      string name = rdr.GetName(i);
      if (name == "Id" || name == "HashCode") continue;
      langDict.Add(i, name);
    }

    return langDict;
  }

  /// <summary>
  /// Collects current non-empty texts keyed by unprefixed resource name, the same keys
  /// PasteFromClipboard reads.
  /// </summary>
  public void CopyToClipboard() {
    PropertyBag xtd = new PropertyBag();
    foreach (IComponent comp in resourceNames.Keys) {
      string[] propertyNames = GetPropertyNames(comp);
      string[] resourceNames = GetResourceNames(comp);
      if (CheckPropertyAndResourceNames(comp, true, propertyNames, resourceNames)) {
        int maxValue = resourceNames.Length;
        for (int i = 0; i < maxValue; i++) {
          string s = (string)GetPropertyValue(comp, propertyNames[i]);
          if (s != null && !string.Empty.Equals(s)) {
            xtd[resourceNames[i]] = s;
          }
        }
      }
    }
    Clipboard.SetText(xtd.ToString());
  }

  public void PasteFromClipboard() {
    // Null clipboard text is turned into an empty string before it is parsed.
    PropertyBag xtd = PropertyBag.Deserialize(Clipboard.GetText() ?? String.Empty);
    foreach (IComponent comp in resourceNames.Keys) {
      string[] propertyNames = GetPropertyNames(comp);
      string[] resourceNames = GetResourceNames(comp);
      if (CheckPropertyAndResourceNames(comp, true, propertyNames, resourceNames)) {
        int maxValue = resourceNames.Length;
        for (int i = 0; i < maxValue; i++) {
          // There is no empty check here, so whatever the bag returns for a name is assigned.
          SetPropertyValue(comp, propertyNames[i], xtd[resourceNames[i]]);
        }
      }
    }
  }

  /// <summary>
  /// Reads LocalizerConnectionString from DesignTime.conf (UTF-8) in the solution directory. A
  /// missing file returns null without caching, so the file is checked again on the next call.
  /// </summary>
  private string ConnectionString {
    get {
      if (this._connectionString == null) {
        var dir = SolutionLocator.GetSolutionFullPath();
        var fn = Path.Combine(dir, "DesignTime.conf");
        if (!System.IO.File.Exists(fn)) {
          return null;
        }

        PropertyBag dtConf = PropertyBag.Deserialize(System.IO.File.ReadAllText(fn, Encoding.UTF8));
        this._connectionString = dtConf.ReadString("LocalizerConnectionString");
      }
      return this._connectionString;
    }
  }
  #region ISupportInitialize Members

  public void BeginInit() {
  }

  /// <summary>
  /// Runs after designer initialization has set every property. In design mode the texts are
  /// replaced by the CloseResX placeholders.
  /// </summary>
  public void EndInit() {
    if (this.DesignMode) {
      CloseResX();
    }
  }

  #endregion
}
