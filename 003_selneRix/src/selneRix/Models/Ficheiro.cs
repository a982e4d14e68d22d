/*
 * Describes a file by its directory, file name and display name, and can copy or move it into an
 * archive directory. One constructor splits a full path into those parts and records the archive
 * target and mode. CopyMoveTo then acts only when archiving is on and the file is not already in
 * that directory: it places the file there and points the object at the new location. Only
 * ArquivoURL and Arquivar go to XML; the file's own location fields are all ignored.
 */
using symeNex.Enumerators;
using symeNex.Helpers;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;

namespace selneRix.Models
{
    [XmlRoot("Ficheiro")]
    public class Ficheiro : symeNex.Models.BaseClass
    {
        private int _id;
        private string _designacao = "";
        private string _url = "";
        private string _name = "";

        /// <summary>
        /// ArquivoURL and Arquivar are auto-properties without notification and the only members
        /// here that are serialized to XML.
        /// </summary>
        public string ArquivoURL { get; set; }
        public ArquivarFicheiros Arquivar { get; set; }

        [XmlIgnore()]
        public int id
        {
            get { return _id; }
            set
            {
                if (_id != value)
                {
                    _id = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("id"));
                }
            }
        }


        [XmlIgnore()]
        public string designacao
        {
            get { return _designacao; }
            set
            {
                if (_designacao != value)
                {
                    _designacao = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("designacao"));
                }
            }
        }


        [XmlIgnore()]
        public string url
        {
            get { return _url; }
            set
            {
                if (_url != value)
                {
                    _url = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("url"));
                }
            }
        }


        [XmlIgnore()]
        public string name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("name"));
                }
            }
        }


        /// <summary>
        /// Computed on every read: with url "C:\docs" and name "a.pdf" it gives "C:\docs\a.pdf";
        /// with url empty or whitespace it gives just "a.pdf".
        /// </summary>
        [XmlIgnore()]
        public string FullName
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(_url))
                {
                    return Path.Combine(url, _name);
                }
                return _name;
            }
        }


        /// <summary>
        /// The parameterless constructor lets XmlSerializer create instances when deserializing.
        /// </summary>
        public Ficheiro()
        {
        }


        /// <summary>
        /// Splits a full path, so "C:\docs\a.pdf" gives url "C:\docs", name "a.pdf" and designacao
        /// "a". Fields are written directly, so no change notifications are sent during
        /// construction.
        /// </summary>
        public Ficheiro(string filename_, string arquivourl_, ArquivarFicheiros arquivar_ = ArquivarFicheiros.Não_Arquivar)
        {
            // When Não_Arquivar is passed, Arquivar is not assigned and keeps the enum's default
            // value.
            if (arquivar_ != ArquivarFicheiros.Não_Arquivar)
            {
                Arquivar = arquivar_;
            }

            ArquivoURL = arquivourl_;
            _url = Path.GetDirectoryName(filename_);
            _name = Path.GetFileName(filename_);
            _designacao = Path.GetFileNameWithoutExtension(filename_);
        }


        /// <summary>
        /// Unlike the path constructor, this one assigns through the properties, so each value that
        /// differs from the starting "" calls OnPropertyChanged. ArquivoURL and Arquivar stay
        /// unset.
        /// </summary>
        public Ficheiro(string designacao_, string url_, string name_)
        {
            designacao = designacao_;
            url = url_;
            name = name_;
        }


        /// <summary>
        /// Does nothing unless archiving is on, an archive directory is given, the file has both a
        /// directory and a name, and its directory string differs from ArquivoURL. The comparison
        /// is plain string equality, so paths that differ only in case or a trailing separator
        /// count as different.
        /// </summary>
        public void CopyMoveTo()
        {
            // Processar Arquivo
            if (Arquivar != ArquivarFicheiros.Desligado && Arquivar != ArquivarFicheiros.Não_Arquivar && !string.IsNullOrWhiteSpace(ArquivoURL)
                && !string.IsNullOrWhiteSpace(_url) && !string.IsNullOrWhiteSpace(_name) && url != ArquivoURL)
            {
                // The archive directory is created when needed, before the destination is
                // computed.
                if (!Directory.Exists(ArquivoURL))
                {
                    Directory.CreateDirectory(ArquivoURL);
                }

                // The source path is captured here because _name and _url are overwritten below,
                // and FullName is computed from them.
                string filename = FullName;
                // FileHelper is given the archive path joined with the current name, "_" and
                // false. The FileInfo it returns supplies the target path and the new name and
                // directory.
                FileInfo fileInfo_novo = FileHelper.GetUniqueNumberedFullFileName(Path.Combine(ArquivoURL, _name), "_", false);
                // Copiar copies; every other mode that passed the guard moves the file away from
                // its original location.
                if (Arquivar == ArquivarFicheiros.Copiar)
                {
                    File.Copy(filename, fileInfo_novo.FullName);
                }
                else
                {
                    File.Move(filename, fileInfo_novo.FullName);
                }

                // Written to the fields directly, so the new location sends no notification;
                // afterwards FullName points at the archived file. If Copy or Move throws, these
                // lines are not reached and the object keeps its old location.
                _name = fileInfo_novo.Name;
                _url = fileInfo_novo.DirectoryName;
            }
        }
    }
}
