using System;
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Reflection;
using System.IO;

/// <summary>
/// Base for a MonoBehaviour that keeps one serializable value of type T and stores it as a binary
/// file under the project's data folder.
/// </summary>
public abstract class DataManager<T> : MonoBehaviour
{
    #region VARIABLES
    protected string _fileName;
    protected string _fileExtension;
    private T _resetData;
    protected T _data;
    #endregion

    #region SETTERS & GETTERS
    public T Data
    {
        get { return _data; }
        protected set { _data = value; }
    }
    #endregion

    public DataManager(string fileName, T data, string extension = "dat") 
    {
        _fileName = fileName;
        _fileExtension = extension;
        _data = data;
        // Kept as a copy, so the changes that the game makes to the data do not reach it.
        _resetData = Copy(data);
    }

    protected T Load()
    {
        if (File.Exists(GetPath()))
        {
            BinaryFormatter bf = new BinaryFormatter();
            // The binder restricts deserialized types to ones found in the assembly that defines
            // T or in the core library. Any other type in the file throws instead of loading.
            bf.Binder = new SaveDataBinder();
            using (FileStream stream = File.Open(GetPath(), FileMode.Open, FileAccess.Read))
                _data = (T)bf.Deserialize(stream);
        }
        // When no file exists, the current in-memory value is returned unchanged.
        return _data;
    }

    public void Save()
    {
        BinaryFormatter bf = new BinaryFormatter();
        // OpenOrCreate does not truncate, so bytes from a longer earlier save can remain after the
        // new data.
        using (FileStream stream = File.Open(GetPath(), FileMode.OpenOrCreate, FileAccess.Write))
            bf.Serialize(stream, _data);
    }

    public void Delete()
    {
        if (File.Exists(GetPath()))
        {
            File.Delete(GetPath());
        }
    }

    public virtual void Reset()
    {
        Delete();
        // A new copy each time, so a later reset is not changed by the game either.
        Data = Copy(_resetData);
    }

    private static T Copy(T data)
    {
        MemoryStream stream = new MemoryStream();
        new BinaryFormatter().Serialize(stream, data);
        stream.Position = 0;
        return (T)new BinaryFormatter().Deserialize(stream);
    }

    protected string GetPath()
    {
        // Creates the folder on every call if it is missing, so Load, Save and Delete never hit a
        // missing directory.
        if (!Directory.Exists(Application.dataPath + "/Resources/States"))
            Directory.CreateDirectory(Application.dataPath + "/Resources/States");

        return string.Format("{0}/Resources/States/{1}.{2}", Application.dataPath, _fileName, _fileExtension);
    }

    private sealed class SaveDataBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // The core library is allowed too, for the collections that the data holds (Dictionary).
            foreach (Assembly dataAssembly in new[] { typeof(T).Assembly, typeof(object).Assembly })
            if (new AssemblyName(assemblyName).Name == dataAssembly.GetName().Name)
            {
                Type type = dataAssembly.GetType(typeName);
                if (type != null)
                    return type;
            }
            throw new SerializationException("Unexpected type in save data: " + typeName);
        }
    }
}
