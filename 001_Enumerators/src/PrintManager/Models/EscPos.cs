/*
 * Holds the character sequences a receipt printer is sent for reset, feeds, text sizes and styles,
 * alignment, the drawer, paper cut, end of report and barcodes. Each command is configured as a
 * list of decimal character codes in an XxxCommand property. Its setter at once converts that list
 * through getAsciiFromDec into the matching XML-ignored property that holds the characters to
 * send. Since only the decimal forms are serialised, deserialising rebuilds the characters through
 * those setters. The parameterless constructor loads built-in defaults. The printer-ID constructor
 * loads the same defaults and then overrides them from the posprinter table of an embedded
 * PosDevices.xml.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using symeNex.Helpers;
using System.Reflection;

namespace symeNex.Models
{
    public class EscPos
    {
        #region ClassProperties
        public Int32 PrinterID { get; set; }
        public String PrinterIDName { get; set; }
        public Boolean PrinterPaperCutter { get; set; } = true;
        [System.Xml.Serialization.XmlIgnore()]
        public OutputModeEnum OutputMode;
        public Int32 LineSleepTimeMs { get; set; }
        public String ResetCommand
        {
            get { return _resetcommand; }
            // Reset is refreshed only through this setter. Assigning Reset directly leaves
            // ResetCommand unchanged, so the two can drift apart; every Command/character pair
            // below works the same way.
            set { _resetcommand = value; Reset = getAsciiFromDec(value); }
        }
        /// <summary>
        /// Keeps raw control characters out of serialised XML. They are rebuilt from ResetCommand
        /// when that property is read back.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public String Reset { get; set; }
        public String LineFeedCommand
        {
            get { return _lineFeedCommand; }
            set { _lineFeedCommand = value; LineFeed = getAsciiFromDec(value); }
        }
        [System.Xml.Serialization.XmlIgnore()]
        public String LineFeed { get; set; }
        public String FormFeedCommand
        {
            get { return _formFeedCommand; }
            set { _formFeedCommand = value; FormFeed = getAsciiFromDec(value); }
        }
        [System.Xml.Serialization.XmlIgnore()]
        public String FormFeed { get; set; }
        public String NormalCommand
        {
            get { return _normalCommand; }
            set { _normalCommand = value; Normal = getAsciiFromDec(value); }
        }
        [System.Xml.Serialization.XmlIgnore()]
        public String Normal { get; set; }
        /// <summary>
        /// Column counts are plain numbers of characters per line for each text size (defaults 42,
        /// 56 and 21) and are never converted.
        /// </summary>
        public Int32 NormalColumns { get; set; } 
        public String CondensadoCommand
        {
            get { return _condensadoCommand; }
            set { _condensadoCommand = value; Condensado = getAsciiFromDec(value); }
        }
        [System.Xml.Serialization.XmlIgnore()]
        public String Condensado { get; set; }
        public Int32 CondensadoColumns { get; set; }
        public String AlargadoCommand
        {
            get { return _alargadoCommand; }
            set { _alargadoCommand = value; Alargado = getAsciiFromDec(value); }
        }
        [System.Xml.Serialization.XmlIgnore()]
        public String Alargado { get; set; }
        public Int32 AlargadoColumns { get; set; }
        public String BoldOnCommand
        {
            get { return _boldOnCommand; }
            set { _boldOnCommand = value; BoldOn = getAsciiFromDec(value); }
        }
        [System.Xml.Serialization.XmlIgnore()]
        public String BoldOn { get; set; }
        public String BoldOffCommand
        {
            get { return _boldOffCommand; }
            set { _boldOffCommand = value; BoldOff = getAsciiFromDec(value); }
        }
        [System.Xml.Serialization.XmlIgnore()]
        public String BoldOff { get; set; }
        public String SublinhadoOnCommand
        {
            get { return _sublinhadoOnCommand; }
            set { _sublinhadoOnCommand = value; SublinhadoOn = getAsciiFromDec(value); }
        }
        [System.Xml.Serialization.XmlIgnore()]
        public String SublinhadoOn { get; set; }
        public String SublinhadoOffCommand
        {
            get { return _sublinhadoOffCommand; }
            set { _sublinhadoOffCommand = value; SublinhadoOff = getAsciiFromDec(value); }
        }
        [System.Xml.Serialization.XmlIgnore()]
        public String SublinhadoOff { get; set; }
        public String LeftAlignCommand
        {
            get { return _leftAlignCommand; }
            set { _leftAlignCommand = value; LeftAlign = getAsciiFromDec(value); }
        }
        [System.Xml.Serialization.XmlIgnore()]
        public String LeftAlign { get; set; }
        public String CenterAlignCommand
        {
            get { return _centerAlignCommand; }
            set { _centerAlignCommand = value; CenterAlign = getAsciiFromDec(value); }
        }
        [System.Xml.Serialization.XmlIgnore()]
        public String CenterAlign { get; set; }
        public String RightAlignCommand
        {
            get { return _rightAlignCommand; }
            set { _rightAlignCommand = value; RightAlign = getAsciiFromDec(value); }
        }
        [System.Xml.Serialization.XmlIgnore()]
        public String RightAlign { get; set; }
        public String OpenGavetaCommand
        {
            get { return _openGavetaCommand; }
            set { _openGavetaCommand = value; OpenGaveta = getAsciiFromDec(value); }
        }
        [System.Xml.Serialization.XmlIgnore()]
        public String OpenGaveta { get; set; }
        public String CutPaperCommand
        {
            get { return _cutPaperCommand; }
            set { _cutPaperCommand = value; CutPaper = getAsciiFromDec(value); }
        }
        [System.Xml.Serialization.XmlIgnore()]
        public String CutPaper { get; set; }
        public String EndReportCommand
        {
            get { return _endReportCommand; }
            set { _endReportCommand = value; EndReport = getAsciiFromDec(value); }
        }
        [System.Xml.Serialization.XmlIgnore()]
        public String EndReport { get; set; }
        public String EscapeCommand
        {
            get { return _escapeCommand; }
            set { _escapeCommand = value; Escape = getAsciiFromDec(value); }
        }
        [System.Xml.Serialization.XmlIgnore()]
        public String Escape { get; set; }
        public String GroupSeparatorCommand
        {
            get { return _groupSeparatorCommand; }
            set { _groupSeparatorCommand = value; GroupSeparator = getAsciiFromDec(value); }
        }
        [System.Xml.Serialization.XmlIgnore()]
        public String GroupSeparator { get; set; }
        public String NulloCommand
        {
            get { return _nulloCommand; }
            set { _nulloCommand = value; Nullo = getAsciiFromDec(value); }
        }
        [System.Xml.Serialization.XmlIgnore()]
        public String Nullo { get; set; }
        public String BarCodeEAN8Command
        {
            get { return _barCodeEAN8Command; }
            set { _barCodeEAN8Command = value; BarCodeEAN8 = getAsciiFromDec(value); }
        }
        [System.Xml.Serialization.XmlIgnore()]
        public String BarCodeEAN8 { get; set; }
        public String BarCodeEAN13Command
        {
            get { return _barCodeEAN13Command; }
            set { _barCodeEAN13Command = value; BarCodeEAN13 = getAsciiFromDec(value); }
        }
        [System.Xml.Serialization.XmlIgnore()]
        public String BarCodeEAN13 { get; set; }
        /// <summary>
        /// Chooses the EAN-8 or EAN-13 prefix purely by length, 8 or 13 characters, and appends the
        /// digits unchanged. Any other length returns an empty string, and a null barCode throws.
        /// </summary>
        public String BarCode(string barCode)
        {
            if (barCode.Length == 8) { return BarCodeEAN8 + barCode; }
            else if (barCode.Length == 13) { return BarCodeEAN13 + barCode; }
            return "";
        }
        #region ClassFields
        [System.Xml.Serialization.XmlIgnore()]
        public Boolean IsEnabled = true;
        /// <summary>
        /// Backing fields for the decimal command lists. They start empty, which getAsciiFromDec
        /// turns into an empty character string.
        /// </summary>
        private String _resetcommand = "";
        private String _lineFeedCommand = "";
        private String _formFeedCommand = "";
        private String _normalCommand = "";
        private String _condensadoCommand = "";
        private String _alargadoCommand = "";
        private String _boldOnCommand = "";
        private String _boldOffCommand = "";
        private String _sublinhadoOnCommand = "";
        private String _sublinhadoOffCommand = "";
        private String _leftAlignCommand = "";
        private String _centerAlignCommand = "";
        private String _rightAlignCommand = "";
        private String _openGavetaCommand = "";
        private String _cutPaperCommand = "";
        private String _endReportCommand = "";
        private String _escapeCommand = "";
        private String _groupSeparatorCommand = "";
        private String _nulloCommand = "";
        private String _barCodeEAN8Command = "";
        private String _barCodeEAN13Command = "";
        #endregion
        #endregion
        #region Constructor
        /// <summary>
        /// Output destinations; ToPrinter has value 0 and so is what OutputMode holds by default.
        /// </summary>
        public enum OutputModeEnum
        {
            ToPrinter,
            ToFile,
            ToScreen
        }
        public EscPos()
        {
            // Defaults are assigned through the Command setters, so every character property is
            // filled as well.
            setDefaultAsciiValues();
        }
        public EscPos(Int32 printerID_)
        {
            // setFromPrinterID applies the defaults itself before looking up the ID, so nothing is
            // left unset when no row matches.
            setFromPrinterID(printerID_);
        }
        /// <summary>
        /// Turns a list of decimal codes into a string of those characters. Pieces may be separated
        /// by space, comma, period, colon or semicolon, and blank pieces are skipped. A piece
        /// written as code(n) emits that character n times, so "10(5),27" yields five characters
        /// with code 10 followed by one with code 27. Blank input returns "".
        /// </summary>
        public String getAsciiFromDec(String decComand)
        {
            String asciiCommand = "";
            if (string.IsNullOrWhiteSpace(decComand)) { return asciiCommand; }
            string[] parts = decComand.Split(new char[] { ' ', ',', '.', ':', ';' });
            foreach (String item in parts)
            {
                if (!string.IsNullOrWhiteSpace(item))
                {
                    string codigo = item;
                    int repeat = 0;
                    // Text before the parenthesis is the code, and the text after it, with ")"
                    // removed, is the repeat count. A count of zero or less falls through to a
                    // single character.
                    if (item.Contains("(")) { codigo = GlobalHelper.substring(item, 0, codigo.IndexOf("(")); repeat = GlobalHelper.toInt(GlobalHelper.substring(item, item.IndexOf("(") + 1).Replace(")", "")); }
                    if (repeat > 0)
                    {
                        // GlobalHelper.toInt converts each code. Convert.ToChar throws for a value
                        // below 0 or above 65535.
                        asciiCommand += GlobalHelper.repeat(Convert.ToChar(GlobalHelper.toInt(codigo)).ToString(), repeat);
                    }
                    else
                    {
                        asciiCommand += Convert.ToChar(GlobalHelper.toInt(codigo)).ToString();
                    }
                }
            }
            return asciiCommand;
        }

        #region SetDefaultAscii values function
        /// <summary>
        /// Built-in profile, also used for PrinterID 0. Every assignment goes through its Command
        /// setter, so the character forms are computed here as well.
        /// </summary>
        private void setDefaultAsciiValues()
        {
            PrinterID = 0;
            PrinterIDName = "Generic / Text Only";
            ResetCommand = "27,64,27,116,16";
            LineFeedCommand = "10";
            FormFeedCommand = "12";
            OpenGavetaCommand = "27,112,0,4,16";
            CutPaperCommand = "27,105,0,25";
            // Built from the strings assigned above, so it must stay after LineFeedCommand,
            // CutPaperCommand and ResetCommand. It expands to "10(5),27,105,0,25,27,64,27,116,16":
            // the line-feed code five times, then the cut and reset sequences.
            EndReportCommand = LineFeedCommand + "(5)," + CutPaperCommand + "," + ResetCommand;
            EscapeCommand = "27";
            GroupSeparatorCommand = "27,29";
            NulloCommand = "0";
            NormalCommand = "27,33,0";
            NormalColumns = 42;
            CondensadoCommand = "27,33,1";
            CondensadoColumns = 56;
            AlargadoCommand = "27,33,32";
            AlargadoColumns = 21;
            BoldOnCommand = "27,69,1";
            BoldOffCommand = "27,69,0";
            SublinhadoOnCommand = "27,45,0,49";
            SublinhadoOffCommand = "27,45,0,48";
            LeftAlignCommand = "27,97,48";
            CenterAlignCommand = "27,97,49";
            RightAlignCommand = "27,97,50";
            // The two barcode prefixes differ only in their final code. BarCode appends the digits
            // after them.
            BarCodeEAN8Command = "29,72,2,29,104,80,29,107,3";
            BarCodeEAN13Command = "29,72,2,29,104,80,29,107,2";
        }
        #endregion
        #region SetAsciiFromPrinterID function
        /// <summary>
        /// After the defaults, a nonzero ID makes this read PosDevices.xml from the entry
        /// assembly's embedded resources into a DataSet and copy the matching posprinter rows. Each
        /// value passes through GlobalHelper.toString with its own fallback. Some fallbacks differ
        /// from the defaults: leftalign falls back to "27,97,0" instead of "27,97,48", and endrep
        /// to "29,86,1" instead of the composed sequence. Bold off, underline off, escape, group
        /// separator, null and both barcode commands are not read and keep their defaults.
        /// </summary>
        private void setFromPrinterID(Int32 printerId)
        {
            setDefaultAsciiValues();
            // Get Printer Setup from DataSet
            if (printerId == 0) { return; }
            else
            {
                try
                {
                    using (System.IO.Stream resStream = EmbeddedResourcesHelper.getResourceStream(Assembly.GetEntryAssembly(), "PosDevices.xml"))
                    {
                        DataSet engDevicesDs = new DataSet();
                        engDevicesDs.ReadXml(resStream);
                        // The ID is passed through GlobalHelper.plicas into a DataTable.Select
                        // filter on the id column. No match leaves the defaults, and if several
                        // rows match, the last one wins.
                        DataRow[] sel = engDevicesDs.Tables["posprinter"].Select("id=" + GlobalHelper.plicas(printerId.ToString()));
                        foreach (DataRow printerRow in sel)
                        {
                            this.ResetCommand = GlobalHelper.toString(printerRow["reset"], "27,64,27,116,16");
                            this.LineFeedCommand = GlobalHelper.toString(printerRow["linefeed"], "10");
                            this.FormFeedCommand = GlobalHelper.toString(printerRow["formfeed"], "12");
                            this.NormalCommand = GlobalHelper.toString(printerRow["cpi10_on"], "27,33,0");
                            // int.Parse throws a FormatException when the text is not an integer,
                            // and the rethrow below passes it to the constructor's caller.
                            this.NormalColumns = int.Parse(GlobalHelper.toString(printerRow["cpi10_col"], "0"));

                            this.CondensadoCommand = GlobalHelper.toString(printerRow["cond_on"], "27,33,1");
                            this.CondensadoColumns = int.Parse(GlobalHelper.toString(printerRow["cond_col"], "0"));

                            this.AlargadoCommand = GlobalHelper.toString(printerRow["enl_on"], "27,33,32");
                            this.AlargadoColumns = int.Parse(GlobalHelper.toString(printerRow["enl_col"], "0"));

                            this.BoldOnCommand = GlobalHelper.toString(printerRow["bold_on"], "27,69,1");
                            this.SublinhadoOnCommand = GlobalHelper.toString(printerRow["sublinhado"], "27,45,0,49");

                            this.LeftAlignCommand = GlobalHelper.toString(printerRow["leftalign"], "27,97,0");
                            this.CenterAlignCommand = GlobalHelper.toString(printerRow["centeralign"], "27,97,1");
                            this.RightAlignCommand = GlobalHelper.toString(printerRow["rightalign"], "27,97,2");
                            this.OpenGavetaCommand = GlobalHelper.toString(printerRow["opengav"], "27,112,0,4,16");
                            this.CutPaperCommand = GlobalHelper.toString(printerRow["cutpaper"], "27,105,0,25");
                            this.EndReportCommand = GlobalHelper.toString(printerRow["endrep"], "29,86,1");
                        }
                    }
                }
                catch (Exception)
                {

                    // Rethrown unchanged, so any failure while reading or applying the file makes
                    // the EscPos(Int32) constructor throw.
                    throw;
                }
            }
        }
        #endregion
        #region SetCommand function
        private String setComandString1(String decComand)
        {
            if (String.IsNullOrEmpty(decComand)) { return ""; }
            String[] cmd = decComand.Split(new char[] { ' ', ',', '.', ':', ';' });
            Char[] aux = new Char[cmd.Length];
            for (int i = 0; i < cmd.Length; i++)
            {
                String part = cmd[i];
                if (part.Trim() != "")
                {
                    Decimal testDecimal = Decimal.Parse(part);
                    int testInt = int.Parse(part);
                    aux[i] = (char)int.Parse(part);
                    if (char.IsControl(aux[i]))
                    {
                        Console.Write(@"\U{0:X4}    ", int.Parse(part));
                    }
                    Console.Write(testDecimal.ToString());
                    Console.Write(" -> ");
                    Console.Write(part);
                    Console.Write(" -> ");
                    Console.WriteLine(aux[i]);
                }
            }
            Console.Write("Return: ");
            Console.WriteLine(new String(aux));
            return new String(aux);
        }
        private void teste() {
            Console.WriteLine(new String(new char[]{'O','n','l','y',' ','T','h','e',' ','L','o','n','e','l','y'}));
         }
        private String InitializePrinter()
        {
            StringBuilder strWriter = new StringBuilder();
            strWriter.Append((char)27);
            strWriter.Append((char)'@');
            return strWriter.ToString();
        }
        private String FeedPaper(int pNumLines)
        {
            StringBuilder strWriter = new StringBuilder();
            strWriter.Append((char)27);
            strWriter.Append((char)'d');
            strWriter.Append((char)pNumLines);
            return strWriter.ToString();
        }
        private String PaperCut()
        {
            StringBuilder strWriter = new StringBuilder();
            strWriter.Append((char)0x1B);    /* ESC */
            strWriter.Append((char)0x69);    /* i */
            strWriter.Append((char)0x00);
            strWriter.Append((char)0x19);
            return strWriter.ToString();
        }
        #endregion
        #endregion
    }
}
