/*
 * Converts inventory movement records to and from single text lines for several file layouts. The
 * two writer methods first validate the record and create the target folder if it is missing. They
 * write a header line only when the file does not yet exist, then append one record line, so
 * repeated calls build one file with one header at the top. WriteToIvtFile_AT gets its line from
 * ToIvtString_AT, while WriteToPDTTextFile builds its own A/B prefixed line. FromString works the
 * other way: it picks the separator and column positions from the file type and returns a new
 * record for each line.
 */
using System;
using System.IO;
using System.Data.SqlClient;
using System.Globalization;
using symeNex.Models;
using symeNex.Enumerators;
using symeNex.Helpers;

namespace selneRix.Services
{
    public static class InventarioMovimentoService
    {
        /// <summary>
        /// Appends one record as a line whose first column is A or B. For BARRAS that line carries
        /// the barcode; otherwise it carries the article code.
        /// </summary>
        public static void WriteToPDTTextFile<T>(this T objT_, string fileToWrite_, CultureInfo culture_ = null) where T : InventarioMovimento
        {
            // For BARRAS the barcode must be filled in; for every other type the article code must
            // be, including types that the switch below does not write.
            if (string.IsNullOrWhiteSpace(objT_.codigotipo == ProdutoCodigoTipo.BARRAS ? objT_.barras : objT_.artigo))
            {
                throw (new Exception("A codigo de artigo não pode ser nulo ou vazio"));
            }
            // Only a zero quantity is rejected; negative quantities are accepted.
            if (objT_.quant == decimal.Zero)
            {
                throw (new Exception("A quantidade tem que ser diferente de zero"));
            }

            // When no culture is given, quantity and price are formatted with en-US, whose decimal
            // separator is a point.
            if (culture_ == null)
            {
                culture_ = new System.Globalization.CultureInfo("en-US"); 
            }

            string dir = Path.GetDirectoryName(fileToWrite_);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            // The header goes in only when the file is new, and before the record is appended, so
            // an existing file keeps exactly one header.
            if (!File.Exists(fileToWrite_))
            {
                using (StreamWriter sw = new StreamWriter(fileToWrite_, true))
                {
                    sw.WriteLine("CodigoTipo;ArtigoCodigo;Quantidade;Armazem;Data;ArtigoDesignacao;Preco;UnidadeMedida;ArtigoTipo");
                }
            }

            string str = "";
            // Only CODIGO and BARRAS produce a line. Any other type, such as ARTIGO_BARRAS, leaves
            // str empty and nothing is appended, although the folder and header may already have
            // been created above.
            switch (objT_.codigotipo)
            {
                case ProdutoCodigoTipo.CODIGO:
                    str = $"{"A"};{objT_.artigo};{objT_.quant.toString(culture_)};{objT_.armazem};{objT_.data};{objT_.artigodesignacao};{objT_.puc.toString(culture_)}";
                    break;
                case ProdutoCodigoTipo.BARRAS:
                    str = $"{"B"};{objT_.barras};{objT_.quant.toString(culture_)};{objT_.armazem};{objT_.data};{objT_.artigodesignacao};{objT_.puc.toString(culture_)}";
                    break;
                default:
                    break;
            }
            if (!string.IsNullOrEmpty(str))
            {
                StreamWriter sw = new StreamWriter(fileToWrite_, true);
                sw.WriteLine(str);
                sw.Close();
            }
        }

        /// <summary>
        /// Appends one record in the ivt_AT_P or ivt_AT_PS layout. When the file does not exist,
        /// the header from FicheiroTextoHelper.CabecalhoFicheiro is written first.
        /// </summary>
        public static void WriteToIvtFile_AT<T>(this T objT_, string fileToWrite_, FicheiroTextoTipo ficheiroTipo_, CultureInfo culture_ = null) where T : InventarioMovimento
        {
            // Unlike the PDT writer, the article code is required here whatever the type, because
            // ToIvtString_AT writes it in the second column and also uses it as the barcode
            // fallback.
            if (string.IsNullOrWhiteSpace(objT_.artigo))
            {
                throw (new Exception("A codigo de artigo não pode ser nulo ou vazio"));
            }
            // Because the type is checked here, ToIvtString_AT below cannot return null for it.
            if (ficheiroTipo_ != FicheiroTextoTipo.ivt_AT_P && ficheiroTipo_ != FicheiroTextoTipo.ivt_AT_PS)
            {
                throw (new Exception("O tipo de ficheiro solicitado não é valido para a opção selecionada."));
            }
            if (objT_.quant == decimal.Zero)
            {
                throw (new Exception("A quantidade tem que ser diferente de zero"));
            }

            // pt-PT is the default here, so decimals are written with a comma unless the caller
            // passes another culture.
            if (culture_ == null)
            {
                culture_ = new System.Globalization.CultureInfo("pt-PT");
            }

            string dir = Path.GetDirectoryName(fileToWrite_);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            if (!File.Exists(fileToWrite_))
            {
                using (StreamWriter sw = new StreamWriter(fileToWrite_, true))
                {
                    sw.WriteLine(FicheiroTextoHelper.CabecalhoFicheiro(ficheiroTipo_));
                }
            }

            using (StreamWriter sw = new StreamWriter(fileToWrite_, true))
            {
                sw.WriteLine(objT_.ToIvtString_AT(ficheiroTipo_, culture_));
            }
        }

        /// <summary>
        /// Builds the record line without writing it. Instead of throwing, it returns null for a
        /// null record or for any file type other than the two AT layouts.
        /// </summary>
        public static string ToIvtString_AT(this InventarioMovimento inventarioMovimento_, FicheiroTextoTipo ficheiroTipo_, CultureInfo culture_ = null)
        {
            if (inventarioMovimento_ == null)
            {
                return null;
            }
            if (ficheiroTipo_ != FicheiroTextoTipo.ivt_AT_P && ficheiroTipo_ != FicheiroTextoTipo.ivt_AT_PS)
            {
                return null;
            }

            if (culture_ == null)
            {
                culture_ = new System.Globalization.CultureInfo("pt-PT");
            }

            // The PS layout adds two more columns after the unit: the unit price and the
            // observation text.
            if (ficheiroTipo_ == FicheiroTextoTipo.ivt_AT_PS)
            {
                // Example: category P, article X1, description Caneta, blank barcode and unit UN
                // give P;X1;Caneta;X1;<quant>;UN;<price>;<observ>. The blank barcode is replaced
                // by the article code.
                return $"{inventarioMovimento_.productcategory};{inventarioMovimento_.artigo};{inventarioMovimento_.artigodesignacao};"+
                  $"{(string.IsNullOrWhiteSpace(inventarioMovimento_.barras) ? inventarioMovimento_.artigo : inventarioMovimento_.barras )};" +
                  $"{inventarioMovimento_.quant.toString(culture_)};{inventarioMovimento_.unidademedida};{inventarioMovimento_.puc.toString(culture_)};" +
                  inventarioMovimento_.observ;  
            }
            // The P layout stops after the unit column, so the same record gives
            // P;X1;Caneta;X1;<quant>;UN.
            return $"{inventarioMovimento_.productcategory};{inventarioMovimento_.artigo};{inventarioMovimento_.artigodesignacao};" +
                $"{(string.IsNullOrWhiteSpace(inventarioMovimento_.barras) ? inventarioMovimento_.artigo : inventarioMovimento_.barras)};" +
                $"{inventarioMovimento_.quant.toString(culture_)};{inventarioMovimento_.unidademedida}";
        }

        /// <summary>
        /// Parses one line into a new record. A null, empty or whitespace line returns null, and an
        /// unsupported file type throws only when the line has content. A line with fewer columns
        /// than a layout reads causes an IndexOutOfRangeException from the array access.
        /// </summary>
        public static InventarioMovimento FromString(string stringline_, FicheiroTextoTipo tipoficheiro_)
        {
            InventarioMovimento ret = null;
            string[] valores;
            if (!string.IsNullOrWhiteSpace(stringline_))
            {
                switch (tipoficheiro_)
                {
                    // This layout is pipe-separated and holds only article and quantity. The date
                    // is taken from the moment of parsing, not from the file.
                    case FicheiroTextoTipo.PDTCJ4100SOAPIvtMov:
                        valores = stringline_.Split('|');
                        ret = new InventarioMovimento()
                        {
                            data = DateTime.Now,
                            codigotipo = ProdutoCodigoTipo.ARTIGO_BARRAS,   // O PDT quando preenche este campo atribui ambos os valores
                            artigo = valores[0],
                            quant = valores[1].toDecimal()
                        };
                        break;
                    case FicheiroTextoTipo.PDTCJ4100CEIvtMov:
                    case FicheiroTextoTipo.PDTCJ4100CEIvtMov_1:
                        // Type, code, quantity, warehouse and date are required. Columns six to
                        // nine are read only when present, so a six-field line sets the
                        // description and leaves price, unit and category unset.
                        valores = stringline_.Split(';');
                        if (valores != null)
                        {
                            ret = new InventarioMovimento();
                            ret.codigotipo = GlobalHelper.toEnum<ProdutoCodigoTipo>(valores[0], ProdutoCodigoTipo.CODIGO);
                            // The second column goes to artigo only for CODIGO; any other parsed
                            // type stores it as the barcode.
                            if (ret.codigotipo == ProdutoCodigoTipo.CODIGO)
                            {
                                ret.artigo = valores[1];
                            }
                            else
                            {
                                ret.barras = valores[1];
                            }
                            ret.quant = valores[2].toDecimal();
                            ret.armazem = valores[3];
                            ret.data = valores[4].toDateTime(DateTime.Now);
                            if (valores.Length > 5)
                            {
                                ret.artigodesignacao = valores[5].toString();
                            }
                            if (valores.Length > 6)
                            {
                                ret.puc = valores[6].toDecimal();
                            }
                            if (valores.Length > 7)
                            {
                                ret.unidademedida = valores[7].toString();
                            }
                            if (valores.Length > 8)
                            {
                                ret.productcategory = valores[8].toString();
                            }
                        }
                        break;
                    case FicheiroTextoTipo.ucs:
                        valores = stringline_.Split(';');
                        ret = new InventarioMovimento()
                        {
                            data = valores[0].toDateTime(),
                            codigotipo = GlobalHelper.toEnum<ProdutoCodigoTipo>(valores[1], ProdutoCodigoTipo.CODIGO),
                            artigo = valores[2],
                            armazem = valores[3],
                            quant = valores[4].toDecimal()
                        };
                        break;
                    // Needs at least nine columns; the fifth column (index 4) is not read.
                    case FicheiroTextoTipo.ucs_1:
                        valores = stringline_.Split(';');
                        ret = new InventarioMovimento()
                        {
                            data = valores[0].toDateTime(),
                            codigotipo = GlobalHelper.toEnum(valores[1], ProdutoCodigoTipo.CODIGO),
                            artigo = valores[2],
                            artigodesignacao = valores[3],
                            unidademedida = valores[5],
                            armazem = valores[6],
                            quant = valores[7].toDecimal(),
                            puc = valores[8].toDecimal()
                        };
                        break;
                    // Needs at least nine columns; index 3 is skipped and codigotipo is not
                    // assigned here.
                    case FicheiroTextoTipo.TMSCP:
                        valores = stringline_.Split(';');
                        ret = new InventarioMovimento()
                        {
                            data = valores[0].toDateTime(),
                            artigo = valores[1],
                            barras = valores[2],
                            artigodesignacao = valores[4],
                            unidademedida = valores[5],
                            armazem = valores[6],
                            quant = valores[7].toDecimal(),
                            puc = valores[8].toDecimal()
                        };
                        break;
                    // Reads the layout that ToIvtString_AT writes. The type is fixed to CODIGO,
                    // and the fourth column goes to barras even when the writer filled it with the
                    // article code. For PS lines the price is read, but the trailing observation
                    // column is ignored.
                    case FicheiroTextoTipo.ivt_AT_P:
                    case FicheiroTextoTipo.ivt_AT_PS:
                        valores = stringline_.Split(';');
                        if (valores != null)
                        {
                            ret = new InventarioMovimento();
                            ret.codigotipo = ProdutoCodigoTipo.CODIGO;
                            ret.productcategory = valores[0].toString();
                            ret.artigo = valores[1].toString();
                            ret.artigodesignacao = valores[2].toString();
                            ret.barras = valores[3].toString();
                            ret.quant = valores[4].toDecimal();
                            ret.unidademedida = valores[5].toString();
                            if (valores.Length > 6)
                            {
                                ret.puc = valores[6].toDecimal();
                            }
                        }
                        break;
                    default:
                        throw (new Exception("Tipo de ficheiro texto não suportado!"));
                }
            }
            return ret;
        }

    }
}
