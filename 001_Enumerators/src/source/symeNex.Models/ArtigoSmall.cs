/*
 * Holds one article record whose notifying properties call the base class's OnPropertyChanged when
 * their value changes, and builds itself from one semicolon-separated line of a text file. The
 * two-argument constructor splits the line on ';'. The FicheiroTextoTipo value then picks which
 * fixed field positions are copied into the properties through their setters, with numbers
 * converted by GlobalHelper.toDecimal and GlobalHelper.toShort. Any property a branch does not
 * touch keeps its initial value: an empty string or zero. The parameterless constructor leaves
 * every property at those initial values, and the XmlRoot and XmlArray attributes shape the XML
 * form.
 */
using symeNex.Enumerators;
using symeNex.Helpers;
using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.ComponentModel;


namespace symeNex.Models
    {
    /// <summary>
    /// Deriving from BaseClass supplies the OnPropertyChanged that the guarded setters below call.
    /// </summary>
    [XmlRoot("ArtigoSmall")]
    public class ArtigoSmall : BaseClass
    {
            /// <summary>
            /// Starts as an empty string rather than null, so an article built without a file line
            /// reports "" for its code; every string backing field in this class follows the same
            /// rule.
            /// </summary>
            private string _artigo = "";
            public string artigo
            {
                get
                {
                    return _artigo;
                }
                set
                {
                    // Returning early when the new value equals the stored one means that
                    // assigning the same value again raises no change notification. Every
                    // notifying property in this class repeats this guard.
                    if (_artigo == value)
                        return;
                    _artigo = value;
                    // Notificar alteração no Artigo
                    OnPropertyChanged(new PropertyChangedEventArgs("artigo"));
                }
            }

            /// <summary>
            /// Filled from field 3 in InforZIP_DABDTUAQCVI, from field 2 in Inventario_AT, and from
            /// field 5 in InforZIP_CAQAD only when the line has more than five fields.
            /// </summary>
            private string _desig1 = "";
            public string desig1
            {
                get
                {
                    return _desig1;
                }
                set
                {
                    if (_desig1 == value)
                        return;
                    _desig1 = value;
                    // Notificar alteração em Designação1
                    OnPropertyChanged(new PropertyChangedEventArgs("desig1"));
                }
            }

            /// <summary>
            /// No text format fills it: the two InforZIP branches reset it to "" and Inventario_AT
            /// leaves it untouched.
            /// </summary>
            private string _desig2 = "";
            public string desig2
            {
                get
                {
                    return _desig2;
                }
                set
                {
                    if (_desig2 == value)
                        return;
                    _desig2 = value;
                    // Notificar alteração em Designação2
                    OnPropertyChanged(new PropertyChangedEventArgs("desig2"));
                }
            }

            /// <summary>
            /// Only InforZIP_DABDTUAQCVI fills it, from field 9; InforZIP_CAQAD sets it to zero and
            /// Inventario_AT leaves it at zero.
            /// </summary>
            private decimal _pv1 = 0.0m;
            public decimal pv1
            {
                get
                {
                    return _pv1;
                }
                set
                {
                    if (_pv1 == value)
                        return;
                    _pv1 = value;
                    // Notificar alteração no Preco1
                    OnPropertyChanged(new PropertyChangedEventArgs("pv1"));
                }
            }

            /// <summary>
            /// None of the four price-name properties is read from a file line; the two InforZIP
            /// branches set each of them to "".
            /// </summary>
            private string _pv1nome = "";
            public string pv1nome
            {
                get
                {
                    return _pv1nome;
                }
                set
                {
                    if (_pv1nome == value)
                        return;
                    _pv1nome = value;
                    // Notificar alteração em Preço1-Nome
                    OnPropertyChanged(new PropertyChangedEventArgs("pv1nome"));
                }
            }

            private decimal _pv2 = 0.0m;
            public decimal pv2
            {
                get
                {
                    return _pv2;
                }
                set
                {
                    if (_pv2 == value)
                        return;
                    _pv2 = value;
                    // Notificar alteração no Preco2
                    OnPropertyChanged(new PropertyChangedEventArgs("pv2"));
                }
            }

            private string _pv2nome = "";
            public string pv2nome
            {
                get
                {
                    return _pv2nome;
                }
                set
                {
                    if (_pv2nome == value)
                        return;
                    _pv2nome = value;
                    // Notificar alteração em Preço2-Nome
                    OnPropertyChanged(new PropertyChangedEventArgs("pv2nome"));
                }
            }

            /// <summary>
            /// InforZIP_CAQAD stores its single price here, from field 6, and then copies it into
            /// puc and pucliq, so those three values match after that branch.
            /// </summary>
            private decimal _pv3 = 0.0m;
            public decimal pv3
            {
                get
                {
                    return _pv3;
                }
                set
                {
                    if (_pv3 == value)
                        return;
                    _pv3 = value;
                    // Notificar alteração no Preco3
                    OnPropertyChanged(new PropertyChangedEventArgs("pv3"));
                }
            }

            private string _pv3nome = "";
            public string pv3nome
            {
                get
                {
                    return _pv3nome;
                }
                set
                {
                    if (_pv3nome == value)
                        return;
                    _pv3nome = value;
                    // Notificar alteração em Preço3-Nome
                    OnPropertyChanged(new PropertyChangedEventArgs("pv3nome"));
                }
            }

            private decimal _pv4 = 0.0m;
            public decimal pv4
            {
                get
                {
                    return _pv4;
                }
                set
                {
                    if (_pv4 == value)
                        return;
                    _pv4 = value;
                    // Notificar alteração no Preco4
                    OnPropertyChanged(new PropertyChangedEventArgs("pv4"));
                }
            }

            private string _pv4nome = "";
            public string pv4nome
            {
                get
                {
                    return _pv4nome;
                }
                set
                {
                    if (_pv4nome == value)
                        return;
                    _pv4nome = value;
                    // Notificar alteração em Preço4-Nome
                    OnPropertyChanged(new PropertyChangedEventArgs("pv4nome"));
                }
            }

            /// <summary>
            /// Filled from field 8 in InforZIP_DABDTUAQCVI, from field 6 in Inventario_AT when the
            /// line has more than six fields, and as a copy of pv3 in InforZIP_CAQAD.
            /// </summary>
            private decimal _puc = 0.0m;
            public decimal puc
            {
                get
                {
                    return _puc;
                }
                set
                {
                    if (_puc == value)
                        return;
                    _puc = value;
                    // Notificar alteração no Preço de Custo
                    OnPropertyChanged(new PropertyChangedEventArgs("puc"));
                }
            }

            /// <summary>
            /// Each InforZIP branch assigns this together with puc from the same source, so both
            /// hold the same number right after construction; Inventario_AT sets puc but leaves
            /// this at zero.
            /// </summary>
            private decimal _pucliq = 0.0m;
            public decimal pucliq
            {
                get
                {
                    return _pucliq;
                }
                set
                {
                    if (_pucliq == value)
                        return;
                    _pucliq = value;
                    // Notificar alteração no PrecoCusto Liquido
                    OnPropertyChanged(new PropertyChangedEventArgs("pucliq"));
                }
            }

            /// <summary>
            /// No text format assigns it, so it stays "" until a caller sets it.
            /// </summary>
            private string _cliva = "";
            public string cliva
            {
                get
                {
                    return _cliva;
                }
                set
                {
                    if (_cliva == value)
                        return;
                    _cliva = value;
                    // Notificar alteração no CódigoIVA
                    OnPropertyChanged(new PropertyChangedEventArgs("cliva"));
                }
            }

            private string _unimed = "";
            public string unimed
            {
                get
                {
                    return _unimed;
                }
                set
                {
                    if (_unimed == value)
                        return;
                    _unimed = value;
                    // Notificar alteração no Unidade Medida
                    OnPropertyChanged(new PropertyChangedEventArgs("unimed"));
                }
            }

            /// <summary>
            /// Kept as a short and not filled by any text format.
            /// </summary>
            private short _granel = 0;
            public short granel
            {
                get
                {
                    return _granel;
                }
                set
                {
                    if (_granel == value)
                        return;
                    _granel = value;
                    // Notificar alteração no Artigo-Granel
                    OnPropertyChanged(new PropertyChangedEventArgs("granel"));
                }
            }

            private string _familia = "";
            public string familia
            {
                get
                {
                    return _familia;
                }
                set
                {
                    if (_familia == value)
                        return;
                    _familia = value;
                    // Notificar alteração no Artigo-Familia
                    OnPropertyChanged(new PropertyChangedEventArgs("familia"));
                }
            }

            /// <summary>
            /// A single text value, taken from field 2 in InforZIP_DABDTUAQCVI and field 3 in
            /// Inventario_AT; nothing in this class keeps it in step with barraslist.
            /// </summary>
            private string _barras = "";
            public string barras
            {
                get
                {
                    return _barras;
                }
                set
                {
                    if (_barras == value)
                        return;
                    _barras = value;
                    // Notificar alteração no Artigo-CódBarras
                    OnPropertyChanged(new PropertyChangedEventArgs("barras"));
                }
            }

            /// <summary>
            /// A public field, not a property, so assigning it raises no notification. XmlArray
            /// writes it under an element named Barras, and neither constructor assigns it, so it
            /// is null after construction.
            /// </summary>
            [XmlArray("Barras")]
            public ObservableCollection<Object> barraslist;

            /// <summary>
            /// Filled only by InforZIP_DABDTUAQCVI, which converts field 5 with
            /// GlobalHelper.toShort.
            /// </summary>
            private short _tipo = 0;
            public short tipo
            {
                get
                {
                    return _tipo;
                }
                set
                {
                    if (_tipo == value)
                        return;
                    _tipo = value;
                    // Notificar alteração no Artigo-Tipo
                    OnPropertyChanged(new PropertyChangedEventArgs("tipo"));
                }
            }

            /// <summary>
            /// Comes from field 0 in Inventario_AT, and from field 8 in InforZIP_CAQAD only when
            /// the line has more than eight fields.
            /// </summary>
            private string _productcategory = "";
            public string productcategory
            {
                get
                {
                    return _productcategory;
                }
                set
                {
                    if (_productcategory == value)
                        return;
                    _productcategory = value;
                    // Notificar alteração no Artigo-ProductCategory
                    OnPropertyChanged(new PropertyChangedEventArgs("productcategory"));
                }
            }

            /// <summary>
            /// Auto-properties, unlike the rest, raise no change notification. encfor is filled
            /// from field 7 in InforZIP_DABDTUAQCVI, and etqt is filled by no text format.
            /// </summary>
            public decimal etqt { get; set; }

            public decimal encfor { get; set; }


            /// <summary>
            /// Both InforZIP branches write a fixed note here, while Inventario_AT leaves it as "".
            /// </summary>
            private string _observ = "";
            public string observ
            {
                get
                {
                    return _observ;
                }
                set
                {
                    if (_observ == value)
                        return;
                    _observ = value;
                    // Notificar alteração no Artigo-Observações
                    OnPropertyChanged(new PropertyChangedEventArgs("observ"));
                }
            }

            /// <summary>
            /// Construtor do Artigo
            /// </summary>
            public ArtigoSmall() : base()
            { }

            /// <summary>
            /// A null or empty line skips the switch entirely, so the result matches the
            /// parameterless constructor even when the type is Desconhecido. Each branch assigns
            /// through the property setters, so every changed value raises OnPropertyChanged while
            /// the object is still being constructed.
            /// </summary>
            public ArtigoSmall(string stringline_, FicheiroTextoTipo tipoficheiro_) : base()
            {
            // Se recebeu string com linha válida, processar a linha do ficheiro
                if (!string.IsNullOrEmpty(stringline_))
                {
                    switch (tipoficheiro_)
                    {
                        case FicheiroTextoTipo.InforZIP_DABDTUAQCVI:
                            {
                            // This branch reads fields up to index 9 without checking Length, so
                            // it needs at least ten fields or the indexing throws
                            // IndexOutOfRangeException. Fields 0 and 6 are never read.
                            var artigos_ = stringline_.Split(';'); // [1] artigo; [2] barras; [3] desig1; [4] unimed; [5] tipo; [7] encfor; [8] puc; [9] pv1
                            if (artigos_ != null)
                            {
                                this.artigo = (string) artigos_[1];
                                this.desig1 = (string) artigos_[3];
                                this.desig2 = "";
                                this.pv1 = GlobalHelper.toDecimal(artigos_[9]); // Preço de Venda
                                this.pv1nome = "";
                                this.pv2 = decimal.Zero;
                                this.pv2nome = "";
                                this.pv3 = decimal.Zero;
                                this.pv3nome = "";
                                this.pv4 = decimal.Zero;
                                this.pv4nome = "";
                                this.puc = GlobalHelper.toDecimal(artigos_[8]); // Preço de Custo
                                // Uses the same field 8 as puc, so the two cost values are equal
                                // once this line runs.
                                this.pucliq = GlobalHelper.toDecimal(artigos_[8]); // Preço de Custo Líquido
                                this.unimed = (string) artigos_[4];
                                // Unlike the other branches, this is the only place tipo is given
                                // a value from the file.
                                this.tipo = GlobalHelper.toShort(artigos_[5]);
                                this.barras = (string) artigos_[2];
                                this.encfor = GlobalHelper.toDecimal(artigos_[7]);
                                this.observ = "Artigo gerado automáticamente";
                                // Artigo criado!
                            }
                            } break;
                        case FicheiroTextoTipo.InforZIP_CAQAD:
                            { // [1] artigo; [5] desig1; [6] preço; [7] unidade medida; [8] categoria
                                // Only field 1 is read without a Length check, so a line needs at
                                // least two fields. Every later field is guarded by its own test,
                                // and a missing field leaves its property at the initial value.
                                var artigos_ = stringline_.Split(';');
                                if (artigos_ != null) // Cuidado ao usar artigos_[5], precisa de ter essas posições no Array / Se não tiver, deve de tratar para não dar exception
                                {
                                    this.artigo = artigos_[1];
                                    if (artigos_.Length > 5)
                                        this.desig1 = (string)artigos_[5];
                                    this.desig2 = "";
                                    this.pv1 = decimal.Zero; // Preco priceu // Preco1 - Preco de Venda
                                    this.pv1nome = "";
                                    this.pv2 = decimal.Zero; // Preco priceopv // Opcional: Preco2 - Preco de Venda - Preco de Oferta
                                    this.pv2nome = "";
                                    // Runs before the copy into puc and pucliq below, so those
                                    // copies see the new price.
                                    if (artigos_.Length > 6)
                                        this.pv3 = GlobalHelper.toDecimal(artigos_[6]); // Preco "preco" // Opcional: Preco3 - Preco de Venda
                                    this.pv3nome = "";
                                    this.pv4 = decimal.Zero; // Preco "priceo" // Opcional: Preco4 - Preco de Venda
                                    this.pv4nome = "";
                                    // Como temos o PVP associado diretamente no artigo, fazemos os preços d custo com esse preço
                                    if (artigos_.Length > 5)
                                    {
                                        this.puc = pv3;
                                        this.pucliq = pv3;
                                    }
                                    if (artigos_.Length > 7)
                                        this.unimed = (string) artigos_[7];
                                    // The ninth field (index 8) is the last one this format reads;
                                    // any extra fields are ignored.
                                    if (artigos_.Length > 8)
                                        this.productcategory = (string) artigos_[8];
                                    this.observ = "Artigo gerado automáticamente";
                                    // Artigo criado!
                                }
                            } break;
                        case FicheiroTextoTipo.Inventario_AT:
                            { // [0] categoria; [1] artigo; [2] desig1; [3] barras; [6] preço de custo
                            // Fields 0 to 3 are read without a Length check, so this format needs
                            // at least four fields. puc is the only price it fills, and observ is
                            // not set.
                            var artigos_ = stringline_.Split(';');
                            if (artigos_ != null) // Cuidado ao usar artigos_[5], precisa de ter essas posições no Array / Se não tiver, deve de tratar para não dar exception
                            {
                                this.productcategory = (string)artigos_[0];
                                this.artigo = (string)artigos_[1];
                                this.desig1 = (string)artigos_[2];
                                this.barras = (string)artigos_[3];
                                if (artigos_.Length > 6)
                                    this.puc = GlobalHelper.toDecimal(artigos_[6]);
                            }
                            } break;

                        case FicheiroTextoTipo.Desconhecido:
                            // Desconhecido with a non-empty line aborts construction with an
                            // exception. An enum value without its own case falls to default
                            // instead and yields an object holding only initial values.
                            throw new Exception("Ficheiro de texto não suportado!"); // Erro interno, nunca deveria ser passado um tipo-ficheiro que não foi implementado!
                        default:
                            break;
                    }
                }
            }
        }
}
