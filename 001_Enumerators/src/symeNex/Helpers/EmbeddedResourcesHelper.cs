/*
 * Loads manifest resources embedded in an assembly and turns them into streams, byte arrays,
 * strings, XML documents, icons and bitmaps, or lists their names. The string, XML, icon and
 * bitmap loaders replace a null assembly with the executing assembly and find the resource through
 * getResourceStream, which matches on the end of the manifest name, so a short name such as
 * "Folder.file.xml" is enough. getResourceByteArray instead needs the exact manifest name.
 * getListFiles filters names with simple wildcards, and getEmbededFiles filters them by folder.
 */
using System;
using System.Collections;
using System.Linq;
using System.IO;
using System.Resources;
using System.Drawing;
using System.Reflection;
using System.Xml;

namespace symeNex.Helpers
{
    public static class EmbeddedResourcesHelper
    {
        // ASSEMBLIES
        public static Assembly getAssemblyFromName(string _assemblyname)
        { 
            // An empty or whitespace name gives the assembly that holds this helper; any other
            // value is parsed as an assembly display name and loaded.
            return string.IsNullOrWhiteSpace(_assemblyname) ? Assembly.GetExecutingAssembly() : Assembly.Load(new AssemblyName(_assemblyname));
        }

        // genericos
        public static Stream getResourceStream(this Assembly assembly , string assemblyFilename)
        {
            try
            {
                if (assembly == null)
                    assembly = Assembly.GetExecutingAssembly();

                // A name that already starts with the assembly's simple name is passed to
                // GlobalHelper.substring with the index just past its first dot, so
                // "MyLib.Data.a.xml" in assembly "MyLib" is cut down before the suffix search.
                if (assemblyFilename.StartsWith(assembly.GetName().Name))
                    assemblyFilename = GlobalHelper.substring(assemblyFilename, assemblyFilename.IndexOf('.') + 1);

                // The leading dot keeps "b.xml" from matching "ab.xml". When several folders hold
                // the same file name, the first listed name wins. No match gives null rather than
                // an exception.
                var resourceName = assembly.GetManifestResourceNames().FirstOrDefault(x => x.EndsWith("." + assemblyFilename));
                return resourceName == null ? null : assembly.GetManifestResourceStream(resourceName);
            }
            catch (Exception) { throw; }
        }

        public static byte[] getResourceByteArray(this Assembly assembly_ , string assemblyFilename_)
        {
            // This lookup uses the exact manifest name, not the suffix match, so a short name
            // returns null here.
            using (Stream stream = assembly_.GetManifestResourceStream(assemblyFilename_))
            {
                if (stream == null)
                    return null;

                byte[] buffer = new byte[stream.Length];
                stream.Read(buffer, 0, buffer.Length);

                return buffer;
            }
        }

        // RESOURCES de todos os tipos

        // ---------------------------------------------------
        // FILE

        public static string getStringFromFile(this Assembly assembly , string fileIdentifier)
        {
            // -------------------------------------------------------------------
            // carrega informações de STRING INLINE  

            if (assembly == null)
                assembly = Assembly.GetExecutingAssembly();

            // Stays empty when the resource is missing, so a missing resource and an empty file
            // look the same to the caller.
            string _stringResult = "";
            Stream resourceStream = symeNex.Helpers.EmbeddedResourcesHelper.getResourceStream(assembly, fileIdentifier);
            if (resourceStream != null)
            {
                StreamReader reader = new StreamReader(resourceStream);
                _stringResult = reader.ReadToEnd();
                reader.Close();
                resourceStream.Close();
            }

            return _stringResult;
        }

        public static ArrayList getListFiles(this Assembly assembly , string filterFiles = "*.*")
        {
            if (assembly == null)
                assembly = Assembly.GetExecutingAssembly();

            // The filter is split into a name part and an extension part, and an empty part
            // becomes "*". For example, "*.xml" gives name "*" and extension "xml", and "report"
            // gives name "report" and extension "*".
            string _fileExtension = Path.GetExtension(filterFiles).Replace(".", "");
            if (string.IsNullOrEmpty(_fileExtension))
                _fileExtension = "*";

            string _fileName = Path.GetFileNameWithoutExtension(filterFiles);

            if (string.IsNullOrEmpty(_fileName))
                _fileName = "*";

            ArrayList _lista = new ArrayList();
            _lista.Clear();

            string[] _split = null;
            foreach (var fileIdentifier in assembly.GetManifestResourceNames())
            {
                _split = fileIdentifier.Split('.');

                // The last dot-separated segment is checked against the extension and the one
                // before it against the name. A "*" inside a part turns the check into a contains
                // test with the stars removed. For example, filter "rep*.xml" on
                // "App.Data.report.xml" matches because "xml" equals "xml" and "report" contains
                // "rep".
                if (_fileExtension == "*" || _split[_split.Length - 1] == _fileExtension ||
                   (_fileExtension.Contains("*") && _split[_split.Length - 1].Contains(_fileExtension.Replace("*", ""))))
                    if(_fileName == "*" || _split[_split.Length - 2] == _fileName.Replace("*", "") ||
                       (_fileName.Contains("*") && _split[_split.Length - 2].Contains(_fileName.Replace("*", ""))))
                        _lista.Add(fileIdentifier);
            }
            return _lista;
        }

        public static string[] getEmbededFiles(Assembly assembly_, string folderFiles_, string filesType_ = null)
        {
            string folderName;
            string[] _fileArrayPath = null;

            if (assembly_ == null)
                return _fileArrayPath;

            // The folder is qualified with the assembly's simple name, so "Scripts" in "MyLib"
            // keeps every name that contains "MyLib.Scripts". filesType_ then narrows the result
            // by suffix.
            folderName = string.Format("{0}.{1}", assembly_.GetName().Name, folderFiles_);

            if(string.IsNullOrWhiteSpace(filesType_))
                _fileArrayPath = assembly_.GetManifestResourceNames().Where(r => r.Contains(folderName)).ToArray();
            else
                _fileArrayPath = assembly_.GetManifestResourceNames().Where(r => r.Contains(folderName) && r.EndsWith(filesType_)).ToArray();

            return _fileArrayPath;
        }

        // ---------------------------------------------------
        // XML

        public static XmlDocument getXML(this Assembly assembly, string xmlIdentifier)
        {
            if (assembly == null)
                assembly = Assembly.GetExecutingAssembly();

            // Stays null when no resource matches.
            XmlDocument _xml_result = null;
            Stream resourceStream = symeNex.Helpers.EmbeddedResourcesHelper.getResourceStream(assembly, xmlIdentifier);
            if (resourceStream != null)
            {
                var doc = new XmlDocument();
                doc.Load(resourceStream);

                _xml_result = doc;
                resourceStream.Close();
            }

            return _xml_result;
        }

        // ---------------------------------------------------
        // Icones

        public static Icon getIcon(this Assembly assembly , string iconIdentifier)
        {
            if (assembly == null)
                assembly = Assembly.GetExecutingAssembly();

            Icon _result = null;
            Stream resourceStream = symeNex.Helpers.EmbeddedResourcesHelper.getResourceStream(assembly , iconIdentifier);
            if (resourceStream != null)
            {
                _result = new Icon(resourceStream);
                resourceStream.Close();
            }

            return _result;
        }

        public static Bitmap getPicture(this Assembly assembly , string iconIdentifier)
        {
            if (assembly == null)
                assembly = Assembly.GetExecutingAssembly();

            Bitmap _result = null;
            Stream resourceStream = symeNex.Helpers.EmbeddedResourcesHelper.getResourceStream(assembly, iconIdentifier);
            if (resourceStream != null)
            {
                // The pixels are copied into a new Bitmap because GDI+ needs the stream to stay
                // open for the life of a Bitmap built from it. With the copy, the stream can be
                // closed below.
                using (Bitmap _source = new Bitmap(resourceStream))
                    _result = new Bitmap(_source);
                resourceStream.Close();
            }

            return _result;
        }
    }
}
