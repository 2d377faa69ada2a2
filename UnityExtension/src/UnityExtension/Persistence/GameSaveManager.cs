/*
 * Saves and loads objects as serialized text files under the persistent data folder, one subfolder
 * per type name. Save and Load build the path from typeof(T) and a file name, LoadFromPath creates
 * and stores a default instance when the file is missing, and Delete removes a file by the same
 * path rule.
 */
namespace UnityExtension.Persistence
{
    using System.Collections.Generic;
    using System.IO;

    using GameLibrary.Persistence;

    using UnityEngine;

    public static class GameSaveManager
    {
        #region Static Fields

        /// <summary>
        /// Read once when the class is first used; Unity allows this property only on the main
        /// thread, so that first use must happen there.
        /// </summary>
        private static string cachedDataPath = Application.persistentDataPath;

        private static string fileToDelete;

        #endregion

        #region Public Properties

        public static string PersistentDataPath => cachedDataPath;
        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The folder comes from typeof(T), as in Load, so a derived instance saved as its base
        /// type is found by Load of the base type.
        /// </summary>
        public static void Save<T>(T classToSave, string name)
        {
            var path = GetPath(typeof(T), name);
            SaveToPath(classToSave, path);
        }

        /// <summary>
        /// The subfolder sits under the type folder: Save(x, "a.xml", "slot1") for a type named
        /// Options writes to the persistent path, then Options/slot1/a.xml.
        /// </summary>
        public static void Save<T>(T classToSave, string name, string subfolder)
        {
            Save(classToSave, UnityPath.Combine(subfolder, name));
        }

        public static void SaveToPath<T>(T classToSave, string path)
        {
            // The folder is created on demand, so a first save into a new subfolder works.
            var dir = Path.GetDirectoryName(path);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            
            var xmlstring = ClassSerializer.Serialize(classToSave);
            // Saves run on pool threads: the file is written aside and moved into place, so a load
            // never reads it half-written.
            var writing = path + "." + System.Guid.NewGuid().ToString("N");
            File.WriteAllText(writing, xmlstring);
            File.Move(writing, path, true);
        }

        /// <summary>
        /// A missing file is not an error: a new instance is written and returned, so loading also
        /// creates the file. T needs a public parameterless constructor, or Activator throws.
        /// </summary>
        public static T LoadFromPath<T>(string path)
        {
            var dir = Path.GetDirectoryName(path);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            if (!File.Exists(path))
            {
                var newObj = System.Activator.CreateInstance<T>();
                SaveToPath(newObj, path);
                return newObj;
            }

            var info = File.ReadAllText(path);
                        
            return ClassSerializer.Deserialize<T>(info);
        }

        private static string GetPath(System.Type type, string name)
        {
            return UnityPath.Combine(GetPath(type), name);
        }

        /// <summary>
        /// Only the short type name is used, so two types with the same name in different
        /// namespaces share a folder.
        /// </summary>
        private static string GetPath(System.Type type)
        {
            return UnityPath.Combine(PersistentDataPath, type.Name);
        }

        public static bool DoesFileExist<T>(string name)
        {
            // Only checks; unlike Load it creates neither the folder nor the file.
            return File.Exists(GetPath(typeof(T), name));
        }

        public static T Load<T>(string name, string subfolder)
        {
            return Load<T>(UnityPath.Combine(subfolder, name));
        }

        public static T Load<T>(string name)
        {
            var path = GetPath(typeof(T), name);

            return LoadFromPath<T>(path);
        }

        public static IEnumerable<string> LoadFiles()
        {
            // Lists only files directly in the persistent folder, not the per-type subfolders
            // where Save writes.
            return Directory.GetFiles(PersistentDataPath);
        }

        public static IEnumerable<string> LoadFiles<T>()
        {
            return LoadFiles(typeof(T).Name);
        }

        public static IEnumerable<string> LoadFiles(string subFolder)
        {
            var folderPath = UnityPath.Combine(PersistentDataPath, subFolder);

            // A missing folder yields an empty list and is not created.
            if (Directory.Exists(folderPath))
            {
                return Directory.GetFiles(folderPath);
            }
            return new string[] { };
        }

        public static bool Delete<T>(string name)
        {
            // Same path that Save<T> uses without a subfolder; returns false when no file was
            // there.
            fileToDelete = UnityPath.Combine(PersistentDataPath, UnityPath.Combine(typeof(T).Name, name));
            if (File.Exists(fileToDelete))
            {
                File.Delete(fileToDelete);
                return true;
            }
            return false;
        }

        #endregion                
    }
}
