/*
 * Represents a document identifier made of a code, an optional series and a number, and formats or
 * parses it as text. CSN reads and writes "code series/number", or "code number" when there is no
 * series. ASN gives the same text but prefers Abrev over Codigo, and SN leaves the code out. The
 * static DocumentoIdFull builds the same text from loose values and blanks a zero number.
 */
using System;
using System.Linq;
using symeNex.Helpers;

namespace symeNex.Models
{
    public class DocumentoIdAT
    {
        public int ID { get; set; }
        public String Abrev { get; set; } = "";
        public String Codigo { get; set; } = "";
        public String Serie { get; set; } = "";
        public Int32 Numero { get; set; }
        public String CSN { 
            get 
            {
                if (string.IsNullOrWhiteSpace(Serie))
                {
                    // For example, Codigo "FT " with an empty Serie and Numero 12 gives "FT 12",
                    // while Serie "A" gives "FT A/12".
                    return Codigo.Trim() + " " + GlobalHelper.toString(Numero);
                }
                else
                {
                    return Codigo.Trim() + " " + Serie.Trim() + "/" + GlobalHelper.toString(Numero);
                }
            }
            set
            {
                // Nao é valor vazio
                if (String.IsNullOrEmpty(value)) { return; }
                // Rebenta valor em 2 pedacos pelo espaco
                String[] parts = value.Split(' ');
                // Only the first space separates code from the rest, and further space-separated
                // pieces are dropped. A single piece has no code: "A/5" sets Codigo empty, Serie A
                // and Numero from 5.
                String _csn_num;
                if (parts.Length <= 1)
                {
                    Codigo = "";
                    _csn_num = parts[0];
                }
                else
                {
                    Codigo = parts[0];
                    _csn_num = (parts.Length > 1 ? parts[1] : "");
                }
                // Tem serie ?
                if (_csn_num.Contains("/"))
                {
                    String[] csn_num = _csn_num.Split('/');
                    Serie = csn_num[0];
                    // Only the piece after the first slash is used as the number, so "A/5/7" gives
                    // Serie A and Numero from 5.
                    Numero = GlobalHelper.toInt(csn_num[1]);
                }
                else
                {
                    // Se nao tem serie a serie é vazia e o csn é o do meio.

                    Serie = "";
                    Numero = GlobalHelper.toInt(_csn_num);
                }
                return;
            }
        }
        public String ASN { 
            get 
            {
                // Falls back to Codigo when Abrev is null or empty. Unlike CSN, a whitespace-only
                // Serie still counts as a series here.
                String _abrev = (string.IsNullOrEmpty(Abrev)?Codigo.Trim():Abrev.Trim());
                if (string.IsNullOrEmpty(Serie))
                {
                    return _abrev + " " + GlobalHelper.toString(Numero);
                }
                else
                {
                    return _abrev  + " "+ Serie.Trim() + "/" + GlobalHelper.toString(Numero);
                }
            }
        }
        public String SN { 
            get 
            {
                // Serie must not be null, because Serie.Trim() runs before whenNotEmpty is called.
                return GlobalHelper.whenNotEmpty(Serie, Serie.Trim() + "/", false) + GlobalHelper.toString(Numero);
            }
        }
        /// <summary>
        /// An identifier counts as empty when Numero is zero or negative.
        /// </summary>
        public Boolean IsEmpty { get { return (this == null || this.Numero <= 0); } }

        public DocumentoIdAT()
        {
        }

        public DocumentoIdAT(String _csn)
        {
            // Parses through the CSN setter; a null or empty string leaves the defaults in place.
            CSN = _csn;
        }
        public DocumentoIdAT(String _codigo, String _serie, Int32 _numero)
        {
            this.Codigo = _codigo;
            this.Serie = _serie;
            this.Numero = _numero;
        }
        public DocumentoIdAT(String _codigo, String _serie, Int32 _numero, String _abrev, String _seriedocorigem = "" )
        {
            this.Codigo = _codigo;
            this.Serie = _serie;
            this.Numero = _numero;
            this.Abrev = _abrev;
        }
        public DocumentoIdAT(int _id, String _codigo, String _serie, Int32 _numero, String _abrev, String _seriedocorigem = "")
        {
            this.ID = _id;
            this.Codigo = _codigo;
            this.Serie = _serie;
            this.Numero = _numero;
            this.Abrev = _abrev;
        }

        public static String DocumentoIdFull(String docCod_Abrev_Desig_, String docSerie_, Int32 docNum_)
        {
            // Converts the number with GlobalHelper.toString and hands off to the string overload,
            // so a zero is blanked there as well.
            return DocumentoIdFull(docCod_Abrev_Desig_, docSerie_, GlobalHelper.toString(docNum_));
        }


        /// <summary>
        /// Null parts become empty and a numeric zero number is dropped. For example, ("FT", "A",
        /// "0") gives "FT A/" and ("FT", null, "7") gives "FT 7".
        /// </summary>
        public static String DocumentoIdFull(String docCod_Abrev_Desig_, String docSerie_, String docNum_)
        {
            docCod_Abrev_Desig_ = (docCod_Abrev_Desig_ == null ? "" : docCod_Abrev_Desig_);
            docSerie_ = (docSerie_ == null ? "" : docSerie_);
            docNum_ = (docNum_ == null ? "" : docNum_);
            if (GlobalHelper.isNumeric(docNum_) && GlobalHelper.toInt(docNum_) == 0) { docNum_ = ""; }
            if (string.IsNullOrWhiteSpace(docSerie_))
            {
                return docCod_Abrev_Desig_.Trim() + " " + docNum_.Trim();
            }
            else
            {
                return docCod_Abrev_Desig_.Trim() + " " + docSerie_.Trim() + "/" + docNum_.Trim();
            }
        }
    }
}
