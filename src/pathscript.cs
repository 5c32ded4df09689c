/*
 * Builds the file paths the game uses under the user's Documents folder, and reads and writes save
 * files, images and named asset files there. Path builders join path() with the folder, prefix and
 * extension fields declared at the end of the class, then pass the whole string through
 * UnDuckStringBecauseItIsDuckedByDefault, which strips control characters and any character
 * outside the listed categories. SaveSave picks JSON or BinaryFormatter from a setting, and each
 * loader falls back once to the other format when reading fails. Binary loading goes through
 * saveBinder, which refuses types outside a small allowed set. pathStruct bundles a folder, a
 * prefix and extensions, so constructions and waypoints can be listed, renamed, deleted and given
 * thumbnails in the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading.Tasks;
using UnityEngine;

public class pathscript : MonoBehaviour
{
    public static string path() { return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/TheLongDrive"; }
    /// <summary>
    /// Creates the save folder when it is missing, so every save-name builder below also makes sure
    /// the folder exists.
    /// </summary>
    public static string SavePath() { if (!System.IO.Directory.Exists(path() + "/" + saveFolderName)) { System.IO.Directory.CreateDirectory(path() + "/" + saveFolderName); } return path() + "/" + saveFolderName; }
    /// <summary>
    /// For "autosave1" this gives path() + "/Saves/TLDsaveData_autosave1.tlds"; the properties and
    /// thumbnail builders differ only in prefix and extension.
    /// </summary>
    public static string SaveDataName(string _saveName) { return UnDuckStringBecauseItIsDuckedByDefault(SavePath() + "/" + saveDataPreName + _saveName + saveDataFormat); }
    public static string SavePropertiesName(string _saveName) { return UnDuckStringBecauseItIsDuckedByDefault(SavePath() + "/" + savePropertiesPreName + _saveName + savePropertiesFormat); }
    public static string SaveThumbnailName(string _saveName) { return UnDuckStringBecauseItIsDuckedByDefault(SavePath() + "/" + saveThumbnailPreName + _saveName + saveThumbnailFormat); }
    public static void Delete(string _path) { _path = UnDuckStringBecauseItIsDuckedByDefault(_path); if (System.IO.File.Exists(_path)) { System.IO.File.Delete(_path); } }
    /// <summary>
    /// Nothing happens when the source is missing; File.Move throws when _to already exists, and
    /// nothing here catches that.
    /// </summary>
    public static void Move(string _from, string _to) { _from = UnDuckStringBecauseItIsDuckedByDefault(_from); _to = UnDuckStringBecauseItIsDuckedByDefault(_to); if (System.IO.File.Exists(_from)) { System.IO.File.Move(_from, _to); } }
    /// <summary>
    /// Unlike the other paths, this lies under Application.dataPath rather than Documents, and it
    /// ends with a slash.
    /// </summary>
    public static string languagePath() { return Application.dataPath + "/Languages/"; }
    public static string mapPath() { return path() + "/Maps"; }
    public static string logPath1() { return path() + "/log1.txt"; }
    public static string logPath2() { return path() + "/log2.txt"; }
    public static string logPath3() { return path() + "/log3.txt"; }
    /// <summary>
    /// The 2x2 texture is a placeholder that Texture2D.LoadImage resizes to the decoded image. On a
    /// missing file or a failed decode, false is returned but _texture still holds that 2x2
    /// texture.
    /// </summary>
    public static bool LoadImage(string _path, out Texture2D _texture) { _texture = new Texture2D(2, 2); if (System.IO.File.Exists(_path)) { byte[] _bytes = System.IO.File.ReadAllBytes(_path); if (_texture.LoadImage(_bytes)) { return true; } } return false; }
    /// <summary>
    /// The sprite covers the whole texture with its pivot at the centre; on failure _sprite is
    /// null.
    /// </summary>
    public static bool LoadImage(string _path, out Sprite _sprite) { if (LoadImage(_path, out Texture2D _texture)) { _sprite = Sprite.Create(_texture, new Rect(0f, 0f, _texture.width, _texture.height), Vector2.one * 0.5f); return true; } _sprite = null; return false; }
    /// <summary>
    /// Always encodes as JPG, whatever extension _path has; errors are logged, not thrown.
    /// </summary>
    public static void SaveImage(string _path, Texture2D _image) { try { System.IO.File.WriteAllBytes(_path, _image.EncodeToJPG()); Debug.Log("Saved Image: " + _path); } catch (Exception _e) { Debug.Log("Failed To Save Image: " + _path + "\n" + _e.Message); } }

    /// <summary>
    /// The setting is read on every call, so a save goes out in whichever format is selected at
    /// that moment.
    /// </summary>
    public static void SaveSave<T>(string _path, T _obj, bool _async) where T : class { if (kaposztaleves.s.settings.savejson) { SaveJSON<T>(_path, _obj, _async); } else { SaveBinary<T>(_path, _obj, _async); } }

    public static void SaveBinary<T>(string _path, T _obj) where T : class { SaveBinary<T>(_path, _obj, false); }
    /// <summary>
    /// With _async the task is started and this returns at once, without waiting for the write;
    /// failures are then only logged inside SaveBinaryAsync.
    /// </summary>
    public static void SaveBinary<T>(string _path, T _obj, bool _async) where T : class { if (_async) { SaveBinaryAsync<T>(_path, _obj); return; } try { _path = UnDuckStringBecauseItIsDuckedByDefault(_path); using (System.IO.FileStream _file = new System.IO.FileStream(_path, System.IO.FileMode.Create)) { new BinaryFormatter().Serialize(_file, _obj); } Debug.Log("[binaryFormatter]Saved Binary File: " + _path); } catch (Exception _e) { Debug.Log("[binaryFormatter]Failed To Save Binary File: " + _path + "\n" + _e.Message); } }
    /// <summary>
    /// The stream stays open until the thread-pool serialisation finishes, because the await sits
    /// inside the using block.
    /// </summary>
    public static async Task SaveBinaryAsync<T>(string _path, T _obj) where T : class { try { _path = UnDuckStringBecauseItIsDuckedByDefault(_path); using (System.IO.FileStream _file = new System.IO.FileStream(_path, System.IO.FileMode.Create)) { BinaryFormatter _binaryFormatter = new BinaryFormatter(); await Task.Run(() => { _binaryFormatter.Serialize(_file, _obj); }); Debug.Log("[binaryFormatter]Async Saved Binary File: " + _path); } } catch (Exception _e) { Debug.Log("[binaryFormatter]Async Failed To Save Binary File: " + _path + "\n" + _e.Message); } }

    public static T LoadBinary<T>(string _path) { return LoadBinary<T>(_path, true); }
    /// <summary>
    /// File.Exists checks the raw path, while the stream opens the sanitised one. If
    /// deserialisation fails, the stream is closed in the catch and, when _tryOther is set, the
    /// file is read as JSON with _tryOther false, so the two loaders never call each other in a
    /// loop.
    /// </summary>
    public static T LoadBinary<T>(string _path, bool _tryOther) { System.IO.FileStream _file = null; try { if (System.IO.File.Exists(_path)) { _path = UnDuckStringBecauseItIsDuckedByDefault(_path); _file = new System.IO.FileStream(_path, System.IO.FileMode.Open); T _obj = (T)new BinaryFormatter { Binder = new saveBinder() }.Deserialize(_file); _file.Close(); Debug.Log("[binaryFormatter]Loaded Binary File: " + _path); return _obj; } else { Debug.Log("[binaryFormatter]Failed To Load Binary File (Does Not Exist): " + _path); return default(T); } } catch (Exception _e) { if (_file != null) { _file.Close(); } Debug.Log("[binaryFormatter]Failed To Load Binary File: " + _path + "\n" + _e.Message); if (_tryOther) { Debug.Log("Trying To Load it as Json"); return LoadJSON<T>(_path, false); } return default(T); } }

    // Loading admits only what saves hold: the game's own records and the plain system values, arrays and generic collections around them.
    public sealed class saveBinder : System.Runtime.Serialization.SerializationBinder
    {
        /// <summary>
        /// Type.GetType is called with throwOnError false, so an unknown type comes back as null
        /// and is rejected like a disallowed one. The SerializationException ends up in
        /// LoadBinary's catch, which may then try JSON.
        /// </summary>
        public override Type BindToType(string _assemblyName, string _typeName) { Type _type = Type.GetType(_typeName + ", " + _assemblyName, false); if (_type == null || !Allowed(_type)) { throw new System.Runtime.Serialization.SerializationException("Type Not Allowed In Binary File: " + _typeName + ", " + _assemblyName); } return _type; }
        /// <summary>
        /// Arrays are judged by their element type, for example int[][] by int. Generic types must
        /// come from the core library's System.Collections.Generic namespace, with every type
        /// argument allowed in turn. Any other type must be in this class's assembly, be primitive
        /// or be string, so decimal, DateTime and system enums are refused.
        /// </summary>
        static bool Allowed(Type _type) { if (_type.IsArray) { return Allowed(_type.GetElementType()); } if (_type.IsGenericType) { return _type.Assembly == typeof(object).Assembly && _type.Namespace == "System.Collections.Generic" && _type.GetGenericArguments().All(Allowed); } return _type.Assembly == typeof(pathscript).Assembly || _type.IsPrimitive || _type == typeof(string); }
    }

    public static void SaveJSON<T>(string _path, T _obj) where T : class { SaveJSON<T>(_path, _obj, false); }
    /// <summary>
    /// JsonUtility.ToJson is called with pretty printing on, so files are indented.
    /// </summary>
    public static void SaveJSON<T>(string _path, T _obj, bool _async) where T : class { if (_async) { SaveJSONAsync<T>(_path, _obj); return; } try { _path = UnDuckStringBecauseItIsDuckedByDefault(_path); System.IO.File.WriteAllText(_path, JsonUtility.ToJson(_obj, true)); Debug.Log("[JsonUtility]Saved Json File: " + _path); } catch (Exception _e) { Debug.Log("[JsonUtility]Failed To Save Json File: " + _path + "\n" + _e.Message); } }
    /// <summary>
    /// The JSON text is built on the calling thread before the await; only the file write is
    /// asynchronous.
    /// </summary>
    public static async Task SaveJSONAsync<T>(string _path, T _obj) where T : class { try { _path = UnDuckStringBecauseItIsDuckedByDefault(_path); string json = JsonUtility.ToJson(_obj, true); await System.IO.File.WriteAllTextAsync(_path, json); Debug.Log("[JsonUtility]Async Saved Json File: " + _path); } catch (Exception _e) { Debug.Log("[JsonUtility]Async Failed To Save Json File: " + _path + "\n" + _e.Message); } }

    public static T LoadJSON<T>(string _path) { return LoadJSON<T>(_path, true); }
    /// <summary>
    /// A missing file returns default without any fallback; only a read or parse exception tries
    /// binary, with _tryOther false.
    /// </summary>
    public static T LoadJSON<T>(string _path, bool _tryOther) { try { _path = UnDuckStringBecauseItIsDuckedByDefault(_path); if (System.IO.File.Exists(_path)) { return JsonUtility.FromJson<T>(System.IO.File.ReadAllText(_path)); } else { Debug.Log("[JsonUtility]Failed To Load Json File (Does Not Exist): " + _path); return default(T); } } catch (Exception _e) { Debug.Log("[JsonUtility]Failed To Load Json File: " + _path + "\n" + _e.Message); if (_tryOther) { Debug.Log("Trying To Load it as Binary"); return LoadBinary<T>(_path, false); } return default(T); } }

    /// <summary>
    /// Keeps a character only if it is not a control character and is a letter, digit, punctuation,
    /// separator, symbol or whitespace, so "a\tb" becomes "ab" and format and surrogate characters
    /// are dropped too.
    /// </summary>
    public static string UnDuckStringBecauseItIsDuckedByDefault(string _input) { return new string(_input.Where(c => !char.IsControl(c) && (char.IsLetterOrDigit(c) || char.IsPunctuation(c) || char.IsSeparator(c) || char.IsSymbol(c) || char.IsWhiteSpace(c))).ToArray()); }

    /// <summary>
    /// A folder under path(), a file prefix, a data extension and a thumbnail extension; a
    /// thumbnail shares the data file's prefix and name and differs only in extension.
    /// </summary>
    [Serializable]
    public struct pathStruct
    {
        public string path;
        public string preName;
        public string format;
        public string thumbnailFormat;

        public pathStruct(string _path, string _preName, string _format, string _thumbnailFormat)
        {
            path = _path;
            preName = _preName;
            format = _format;
            thumbnailFormat = _thumbnailFormat;
        }

        public string Path() { return pathscript.path() + "/" + path; }
        /// <summary>
        /// construction.Path("bridge") gives path() + "/Constructions/TLDconstruction_bridge.tldd".
        /// Unlike SavePath, this never creates the folder.
        /// </summary>
        public string Path(string _name) { _name = pathscript.UnDuckStringBecauseItIsDuckedByDefault(_name); return Path() + "/" + preName + _name + format; }
        public string ThumbnailPath(string _name) { _name = pathscript.UnDuckStringBecauseItIsDuckedByDefault(_name); return Path() + "/" + preName + _name + thumbnailFormat; }

        /// <summary>
        /// The data file and the thumbnail are deleted independently, so either one alone is
        /// removed if the other is missing.
        /// </summary>
        public void Delete(string _selected)
        {
            if (System.IO.File.Exists(Path(_selected)))
            {
                System.IO.File.Delete(Path(_selected));
            }
            if (System.IO.File.Exists(ThumbnailPath(_selected)))
            {
                System.IO.File.Delete(ThumbnailPath(_selected));
            }
        }
        public bool Move(string _currentName, string _newName)
        {
            // Names that differ only by letter case are refused, since renaming to them would
            // target the same file on case-insensitive file systems.
            if (_currentName == null || _currentName.Length == 0 || _newName == null || _newName.Length == 0 || _newName.Equals(_currentName, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            // The data file is moved only when the target name is free; the thumbnail follows only
            // if its own target is also free, and true is returned either way.
            if (System.IO.File.Exists(Path(_currentName)) && !System.IO.File.Exists(Path(_newName)))
            {
                System.IO.File.Move(Path(_currentName), Path(_newName));
                if (System.IO.File.Exists(ThumbnailPath(_currentName)) && !System.IO.File.Exists(ThumbnailPath(_newName)))
                {
                    System.IO.File.Move(ThumbnailPath(_currentName), ThumbnailPath(_newName));
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool Thumbnail(string _name, out Sprite _spr)
        {
            _spr = null;
            if (System.IO.File.Exists(ThumbnailPath(_name)))
            {
                pathscript.LoadImage(ThumbnailPath(_name), out _spr);
            }
            // Uses Unity's implicit object-to-bool conversion, so the result is true only when a
            // sprite was loaded.
            return _spr;
        }
        public bool Thumbnail(string _name, out Texture2D _spr)
        {
            _spr = null;
            if (System.IO.File.Exists(ThumbnailPath(_name)))
            {
                pathscript.LoadImage(ThumbnailPath(_name), out _spr);
            }
            return _spr;
        }

        public List<string> List()
        {
            List<string> _out = new List<string>();
            if (System.IO.Directory.Exists(Path()))
            {
                foreach (string _file in System.IO.Directory.GetFiles(Path()))
                {
                    string _filename = pathscript.UnDuckStringBecauseItIsDuckedByDefault(_file);
                    string _filenameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(_filename);
                    // The prefix match ignores case, and the extension must equal format, so
                    // thumbnails and other files in the folder are skipped.
                    if (_filenameWithoutExtension.StartsWith(preName, StringComparison.OrdinalIgnoreCase) && System.IO.Path.GetExtension(_filename).Equals(format, StringComparison.OrdinalIgnoreCase))
                    {
                        // Strips the prefix, so "TLDconstruction_bridge.tldd" lists as "bridge",
                        // the same name Path(_name) expects.
                        _out.Add(_filenameWithoutExtension.Substring(preName.Length, _filenameWithoutExtension.Length - preName.Length));
                    }
                }
            }
            return _out;
        }
    }

    public static pathStruct construction = new pathStruct("Constructions", "TLDconstruction_", ".tldd", ".jpg");
    public static pathStruct waypoint = new pathStruct("Waypoints", "TLDwaypoint_", ".tldwp", ".jpg");

    /// <summary>
    /// These are read at each call, not cached, so changing one redirects every later path built
    /// from it.
    /// </summary>
    public static string saveFolderName = "Saves";
    public static string saveDataPreName = "TLDsaveData_";
    public static string saveDataFormat = ".tlds";
    public static string savePropertiesPreName = "TLDsaveProp_";
    public static string savePropertiesFormat = ".tldsp";
    public static string saveThumbnailPreName = "TLDsaveThumb_";
    public static string saveThumbnailFormat = ".jpg";
    public static string autosaveName1 = "autosave1";
    public static string autosaveName2 = "autosave2";
    public static string autosaveName3 = "autosave3";
    public static string customRadioFolder = "CustomRadio";
    public static string imageMapHeightName = "_height";
    public static string imageMapColorName = "_color";
    public static string[] imageMapFormats = new string[] { ".png", ".jpg" };
}
