/*
 * Holds one customer record as a set of read/write properties, each backed by a private field,
 * with no methods that read, compute or validate across fields. Each setter returns early when the
 * incoming value equals the stored one; otherwise it stores the value and passes the property's
 * own name to OnPropertyChanged inherited from BaseClass. So listeners see one notification per
 * real change and none for repeated assignments. Two collections, addresses and contacts, are
 * plain public fields outside that notification path, tagged with XmlArray names for XML
 * serialization. Strings mostly start empty, numbers zero, and several nullable dates null.
 */
using System;
using System.ComponentModel;
using symeNex.Models;
using symeNex.Classes;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using System.Data.SqlClient;
using symeNex.Util;

namespace selneRix.Models
{
    /// <summary>
    /// Derives from BaseClass only to reach OnPropertyChanged. There is no constructor, so a new
    /// instance's state comes entirely from the field initializers below. Code that writes a
    /// backing field directly instead of going through its property changes the value silently,
    /// without any notification.
    /// </summary>
    public class Cliente : BaseClass
    {

        /// <summary>
        /// Backing fields use the property name plus a trailing underscore. The initializer here is
        /// the empty string rather than null, so bindings and string code reading cliente on a
        /// fresh object get "" and not a null reference.
        /// </summary>
        private string cliente_ = "";
        public string cliente
        {
            get { return cliente_; }
            set
            {
                // String == compares contents ordinally, so assigning "ABC" over "ABC" returns
                // here with no event, while "abc" over "ABC" counts as a change and notifies.
                // Assigning null over "" also passes the guard, stores null and notifies.
                if (cliente_ == value)
                {
                    return;
                }

                // The field is written before the notification so that any handler reading cliente
                // back during the event already sees the new value; swapping these two lines would
                // hand listeners the stale one.
                cliente_ = value;
                // The literal must match the property name exactly. If the property is renamed
                // without changing this string, listeners keyed on the new name stop hearing about
                // changes.
                OnPropertyChanged(new PropertyChangedEventArgs("cliente"));
            }
        }

        private string nomecom_ = "";
        public string nomecom
        {
            get { return nomecom_; }
            set
            {
                if (nomecom_ == value)
                {
                    return;
                }

                nomecom_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("nomecom"));
            }
        }

        /// <summary>
        /// nome and nomecom are independent slots: setting one never copies into or clears the
        /// other, and each raises only its own notification.
        /// </summary>
        private string nome_ = "";
        public string nome
        {
            get { return nome_; }
            set
            {
                if (nome_ == value)
                {
                    return;
                }

                nome_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("nome"));
            }
        }

        /// <summary>
        /// Unlike most string fields here, contrib starts with a fixed non-empty string, so a newly
        /// built Cliente already carries that value. Assigning "" to it is therefore a real change
        /// and raises a notification.
        /// </summary>
        private string contrib_ = "PT999999990";
        public string contrib
        {
            get { return contrib_; }
            set
            {
                if (contrib_ == value)
                {
                    return;
                }

                contrib_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("contrib"));
            }
        }

        /// <summary>
        /// estab_ has no initializer, so it starts as null rather than "". A first assignment of ""
        /// passes the equality guard (null != "") and notifies, which differs from the other string
        /// properties, where "" would be ignored.
        /// </summary>
        private string estab_;
        public string estab
        {
            get { return estab_; }
            set
            {
                if (estab_ == value)
                {
                    return;
                }

                estab_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("estab"));
            }
        }

        private string cargo_ = "";
        public string cargo
        {
            get { return cargo_; }
            set
            {
                if (cargo_ == value)
                {
                    return;
                }

                cargo_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("cargo"));
            }
        }

        private string mecanog_ = "";
        public string mecanog
        {
            get { return mecanog_; }
            set
            {
                if (mecanog_ == value)
                {
                    return;
                }

                mecanog_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("mecanog"));
            }
        }

        private string tipo_ = "";
        public string tipo
        {
            get { return tipo_; }
            set
            {
                if (tipo_ == value)
                {
                    return;
                }

                tipo_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("tipo"));
            }
        }

        /// <summary>
        /// Stored as a short, so callers holding an int must cast. Values outside -32768..32767
        /// cannot be represented; the default is 0.
        /// </summary>
        private short generoid_ = 0;
        public short generoid
        {
            get { return generoid_; }
            set
            {
                if (generoid_ == value)
                {
                    return;
                }

                generoid_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("generoid"));
            }
        }

        /// <summary>
        /// Plain text with no lookup or trimming. " X" and "X" are different values to the guard
        /// and both get stored as given.
        /// </summary>
        private string vendedor_ = "";
        public string vendedor
        {
            get { return vendedor_; }
            set
            {
                if (vendedor_ == value)
                {
                    return;
                }

                vendedor_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("vendedor"));
            }
        }

        /// <summary>
        /// Starts at 0. The setter accepts any int, including negatives, and does not check that
        /// the number refers to anything.
        /// </summary>
        private int situacao_id_ = 0;
        public int situacao_id
        {
            get { return situacao_id_; }
            set
            {
                if (situacao_id_ == value)
                {
                    return;
                }

                situacao_id_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("situacao_id"));
            }
        }

        /// <summary>
        /// Nullable with no initializer, so it begins as null and stays null until a caller assigns
        /// a DateTime.
        /// </summary>
        private DateTime? sitdt_;
        public DateTime? sitdt
        {
            get { return sitdt_; }
            set
            {
                // The lifted == treats null == null as equal and null versus any date as
                // different. For two dates it compares ticks only, so a value with a different
                // DateTimeKind but the same ticks is ignored and the old Kind is kept.
                if (sitdt_ == value)
                {
                    return;
                }

                sitdt_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("sitdt"));
            }

        }

        /// <summary>
        /// Free text kept apart from situacao_id and sitdt; changing the status id here does not
        /// reset or require this text.
        /// </summary>
        private string sitmotivo_ = "";
        public string sitmotivo
        {
            get { return sitmotivo_; }
            set
            {
                if (sitmotivo_ == value)
                {
                    return;
                }

                sitmotivo_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("sitmotivo"));
            }
        }

        /// <summary>
        /// Defaults to "N" rather than empty, so a new record reads as "N" until set. Any string is
        /// accepted, and "n" differs from "N" under the ordinal comparison, so it notifies and is
        /// stored as typed.
        /// </summary>
        private string ftsusp_ = "N";
        public string ftsusp
        {
            get { return ftsusp_; }
            set
            {
                if (ftsusp_ == value)
                {
                    return;
                }

                ftsusp_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ftsusp"));
            }
        }

        /// <summary>
        /// motivo is a separate field from sitmotivo; nothing here keeps the two in step.
        /// </summary>
        private string motivo_ = "";
        public string motivo
        {
            get { return motivo_; }
            set
            {
                if (motivo_ == value)
                {
                    return;
                }

                motivo_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("motivo"));
            }
        }

        /// <summary>
        /// Held as a string, so no parsing or date check happens on assignment. Two spellings of
        /// the same moment count as different values and both notify.
        /// </summary>
        private string datasusp_ = "";
        public string datasusp
        {
            get { return datasusp_; }
            set
            {
                if (datasusp_ == value)
                {
                    return;
                }

                datasusp_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("datasusp"));
            }
        }

        /// <summary>
        /// Decimal equality ignores scale: with 100.0M stored, assigning 100.00M compares equal,
        /// returns early, and the stored value keeps its original one-decimal scale.
        /// </summary>
        private decimal limitecr_ = 0.0M;
        public decimal limitecr
        {
            get { return limitecr_; }
            set
            {
                if (limitecr_ == value)
                {
                    return;
                }

                // Reached only for a numerically different amount. There is no lower bound, so a
                // negative limit is stored like any other value.
                limitecr_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("limitecr"));
            }
        }

        /// <summary>
        /// Integer flag-like field defaulting to 0. The setter does not restrict it to 0 or 1, so
        /// any int is stored.
        /// </summary>
        private int socio_ = 0;
        public int socio
        {
            get { return socio_; }
            set
            {
                if (socio_ == value)
                {
                    return;
                }

                socio_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("socio"));
            }
        }

        /// <summary>
        /// Kept as text, so leading zeros such as "007" survive and differ from "7" under the
        /// guard.
        /// </summary>
        private string socnumero_ = "";
        public string socnumero
        {
            get { return socnumero_; }
            set
            {
                if (socnumero_ == value)
                {
                    return;
                }

                socnumero_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("socnumero"));
            }
        }

        /// <summary>
        /// Start and end values for the membership (see socdtfim) are independent strings; nothing
        /// here checks that one precedes the other or that either is filled.
        /// </summary>
        private string socdtini_ = "";
        public string socdtini
        {
            get { return socdtini_; }
            set
            {
                if (socdtini_ == value)
                {
                    return;
                }

                socdtini_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("socdtini"));
            }
        }

        private string soctipo_ = "";
        public string soctipo
        {
            get { return soctipo_; }
            set
            {
                if (soctipo_ == value)
                {
                    return;
                }

                soctipo_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("soctipo"));
            }
        }

        /// <summary>
        /// An int, not a bool: 0 by default, and any other number is stored as given, with no
        /// mapping to true or false here.
        /// </summary>
        private int socsuspenso_ = 0;
        public int socsuspenso
        {
            get { return socsuspenso_; }
            set
            {
                if (socsuspenso_ == value)
                {
                    return;
                }

                socsuspenso_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("socsuspenso"));
            }
        }

        /// <summary>
        /// Setting an end value does not touch socio or socsuspenso; callers must update those
        /// separately if they depend on it.
        /// </summary>
        private string socdtfim_ = "";
        public string socdtfim
        {
            get { return socdtfim_; }
            set
            {
                if (socdtfim_ == value)
                {
                    return;
                }

                socdtfim_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("socdtfim"));
            }
        }

        private string socfimmot_ = "";
        public string socfimmot
        {
            get { return socfimmot_; }
            set
            {
                if (socfimmot_ == value)
                {
                    return;
                }

                socfimmot_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("socfimmot"));
            }
        }

        /// <summary>
        /// avenca, avdata, avartigo and avpreco are four unrelated slots from this class's point of
        /// view, each with its own guard and notification.
        /// </summary>
        private string avenca_ = "";
        public string avenca
        {
            get { return avenca_; }
            set
            {
                if (avenca_ == value)
                {
                    return;
                }

                avenca_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("avenca"));
            }
        }

        /// <summary>
        /// The explicit null matches the default a nullable field would get anyway; assigning null
        /// again returns early with no event.
        /// </summary>
        private DateTime? avdata_ = null;
        public DateTime? avdata
        {
            get { return avdata_; }
            set
            {
                if (avdata_ == value)
                {
                    return;
                }

                avdata_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("avdata"));
            }
        }

        private string avartigo_ = "";
        public string avartigo
        {
            get { return avartigo_; }
            set
            {
                if (avartigo_ == value)
                {
                    return;
                }

                avartigo_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("avartigo"));
            }
        }

        /// <summary>
        /// Decimal without bounds, so zero and negative prices are stored. The same scale rule as
        /// limitecr applies: 5.0M over 5.00M does not notify.
        /// </summary>
        private decimal avpreco_ = 0.0M;
        public decimal avpreco
        {
            get { return avpreco_; }
            set
            {
                if (avpreco_ == value)
                {
                    return;
                }

                avpreco_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("avpreco"));
            }
        }

        /// <summary>
        /// bi, bidt and biarquivo each notify independently, so a caller updating all three
        /// produces three separate events in assignment order.
        /// </summary>
        private string bi_ = "";
        public string bi
        {
            get { return bi_; }
            set
            {
                if (bi_ == value)
                {
                    return;
                }

                bi_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("bi"));
            }
        }

        private DateTime? bidt_ = null;
        public DateTime? bidt
        {
            get { return bidt_; }
            set
            {
                if (bidt_ == value)
                {
                    return;
                }

                bidt_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("bidt"));
            }
        }

        private string biarquivo_ = "";
        public string biarquivo
        {
            get { return biarquivo_; }
            set
            {
                if (biarquivo_ == value)
                {
                    return;
                }

                biarquivo_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("biarquivo"));
            }
        }

        /// <summary>
        /// No initializer, so it starts null; unlike avdata and bidt, the null here is implicit,
        /// with the same result.
        /// </summary>
        private DateTime? datanasc_;
        public DateTime? datanasc
        {
            get { return datanasc_; }
            set
            {
                if (datanasc_ == value)
                {
                    return;
                }

                datanasc_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("datanasc"));
            }

        }

        private string localnasc_ = "";
        public string localnasc
        {
            get { return localnasc_; }
            set
            {
                if (localnasc_ == value)
                {
                    return;
                }

                localnasc_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("localnasc"));
            }
        }

        /// <summary>
        /// Free text with no fixed set of allowed values. An empty string is the starting value and
        /// a valid assignment.
        /// </summary>
        private string sexo_ = "";
        public string sexo
        {
            get { return sexo_; }
            set
            {
                if (sexo_ == value)
                {
                    return;
                }

                sexo_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("sexo"));
            }
        }

        private string estadocivil_ = "";
        public string estadocivil
        {
            get { return estadocivil_; }
            set
            {
                if (estadocivil_ == value)
                {
                    return;
                }

                estadocivil_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("estadocivil"));
            }
        }

        private string nacional_ = "";
        public string nacional
        {
            get { return nacional_; }
            set
            {
                if (nacional_ == value)
                {
                    return;
                }

                nacional_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("nacional"));
            }
        }

        /// <summary>
        /// Identifier stored as int with default 0, and no range or existence check in the setter.
        /// </summary>
        private int iddocid_ = 0;
        public int iddocid
        {
            get { return iddocid_; }
            set
            {
                if (iddocid_ == value)
                {
                    return;
                }

                iddocid_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("iddocid"));
            }
        }

        /// <summary>
        /// Bool guard: assigning true when already true returns early, so repeated checkbox writes
        /// produce no duplicate events.
        /// </summary>
        private bool retencao_ = false;
        public bool retencao
        {
            get { return retencao_; }
            set
            {
                if (retencao_ == value)
                {
                    return;
                }

                retencao_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("retencao"));
            }
        }

        /// <summary>
        /// The rate is stored whether or not retencao is true; the setter neither reads nor changes
        /// retencao, so a nonzero rate can sit alongside false.
        /// </summary>
        private decimal retencaotx_ = 0.0M;
        public decimal retencaotx
        {
            get { return retencaotx_; }
            set
            {
                if (retencaotx_ == value)
                {
                    return;
                }

                retencaotx_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("retencaotx"));
            }
        }

        private string integconta_ = "";
        public string integconta
        {
            get { return integconta_; }
            set
            {
                if (integconta_ == value)
                {
                    return;
                }

                integconta_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("integconta"));
            }
        }

        private string moeda_ = "";
        public string moeda
        {
            get { return moeda_; }
            set
            {
                if (moeda_ == value)
                {
                    return;
                }

                moeda_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("moeda"));
            }
        }

        private string condicao_ = "";
        public string condicao
        {
            get { return condicao_; }
            set
            {
                if (condicao_ == value)
                {
                    return;
                }

                condicao_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("condicao"));
            }
        }

        /// <summary>
        /// Default 0, kept separately from condicao and condpag; changing one does not reset the
        /// others.
        /// </summary>
        private int descfin_id_ = 0;
        public int descfin_id
        {
            get { return descfin_id_; }
            set
            {
                if (descfin_id_ == value)
                {
                    return;
                }

                descfin_id_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("descfin_id"));
            }
        }

        private string condpag_ = "";
        public string condpag
        {
            get { return condpag_; }
            set
            {
                if (condpag_ == value)
                {
                    return;
                }

                condpag_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("condpag"));
            }
        }

        private string cldes_ = "";
        public string cldes
        {
            get { return cldes_; }
            set
            {
                if (cldes_ == value)
                {
                    return;
                }

                cldes_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("cldes"));
            }
        }

        /// <summary>
        /// Decimal with default 0.0M. Equal amounts at a different scale are ignored by the guard,
        /// as in limitecr.
        /// </summary>
        private decimal preco_ = 0.0M;
        public decimal preco
        {
            get { return preco_; }
            set
            {
                if (preco_ == value)
                {
                    return;
                }

                preco_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("preco"));
            }
        }

        /// <summary>
        /// desc1, desc2 and desc3 are stored separately; nothing in this class adds them, applies
        /// them to preco, or limits them to a percentage range.
        /// </summary>
        private decimal desc1_ = 0.0M;
        public decimal desc1
        {
            get { return desc1_; }
            set
            {
                if (desc1_ == value)
                {
                    return;
                }

                desc1_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("desc1"));
            }
        }

        private decimal desc2_ = 0.0M;
        public decimal desc2
        {
            get { return desc2_; }
            set
            {
                if (desc2_ == value)
                {
                    return;
                }

                desc2_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("desc2"));
            }
        }

        private decimal desc3_ = 0.0M;
        public decimal desc3
        {
            get { return desc3_; }
            set
            {
                if (desc3_ == value)
                {
                    return;
                }

                desc3_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("desc3"));
            }
        }

        /// <summary>
        /// Text field kept alongside the byte ivaregime; neither setter updates the other.
        /// </summary>
        private string cliva_ = "";
        public string cliva
        {
            get { return cliva_; }
            set
            {
                if (cliva_ == value)
                {
                    return;
                }

                cliva_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("cliva"));
            }
        }

        /// <summary>
        /// Byte-sized, so valid values run 0..255. Callers casting a larger int in the default
        /// unchecked context wrap around, e.g. (byte)256 stores 0, and that compares as a change
        /// only if 0 was not already stored.
        /// </summary>
        private byte ivaregime_ = 0;
        public byte ivaregime
        {
            get { return ivaregime_; }
            set
            {
                if (ivaregime_ == value)
                {
                    return;
                }

                ivaregime_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ivaregime"));
            }
        }

        private string riti_ = "";
        public string riti
        {
            get { return riti_; }
            set
            {
                if (riti_ == value)
                {
                    return;
                }

                riti_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("riti"));
            }
        }

        /// <summary>
        /// Holds a string only; the setter does not load or check anything it refers to.
        /// </summary>
        private string foto_ = "";
        public string foto
        {
            get { return foto_; }
            set
            {
                if (foto_ == value)
                {
                    return;
                }

                foto_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("foto"));
            }
        }

        private string niss_ = "";
        public string niss
        {
            get { return niss_; }
            set
            {
                if (niss_ == value)
                {
                    return;
                }

                niss_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("niss"));
            }
        }

        /// <summary>
        /// Nullable date with explicit null default; assigning the same date again, even with a
        /// different Kind, returns early because only ticks are compared.
        /// </summary>
        private DateTime? clidesde_ = null;
        public DateTime? clidesde
        {
            get { return clidesde_; }
            set
            {
                if (clidesde_ == value)
                {
                    return;
                }

                clidesde_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("clidesde"));
            }
        }

        /// <summary>
        /// banco, bancoconta and nib are stored exactly as typed, with no format, length or
        /// checksum checks, and each notifies on its own.
        /// </summary>
        private string banco_ = "";
        public string banco
        {
            get { return banco_; }
            set
            {
                if (banco_ == value)
                {
                    return;
                }

                banco_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("banco"));
            }
        }

        private string bancoconta_ = "";
        public string bancoconta
        {
            get { return bancoconta_; }
            set
            {
                if (bancoconta_ == value)
                {
                    return;
                }

                bancoconta_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("bancoconta"));
            }
        }

        private string nib_ = "";
        public string nib
        {
            get { return nib_; }
            set
            {
                if (nib_ == value)
                {
                    return;
                }

                nib_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("nib"));
            }
        }

        /// <summary>
        /// Byte-sized like ivaregime and obrigaenc, so the same 0..255 range and cast behaviour
        /// applies; default 0.
        /// </summary>
        private byte autofactura_ = 0;
        public byte autofactura
        {
            get { return autofactura_; }
            set
            {
                if (autofactura_ == value)
                {
                    return;
                }

                autofactura_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("autofactura"));
            }
        }

        /// <summary>
        /// Bool defaulting to false; only a true/false flip notifies.
        /// </summary>
        private bool irs_ = false;
        public bool irs
        {
            get { return irs_; }
            set
            {
                if (irs_ == value)
                {
                    return;
                }

                irs_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("irs"));
            }
        }

        private byte obrigaenc_ = 0;
        public byte obrigaenc
        {
            get { return obrigaenc_; }
            set
            {
                if (obrigaenc_ == value)
                {
                    return;
                }

                obrigaenc_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("obrigaenc"));
            }
        }

        /// <summary>
        /// The four ss fields pair a number with a name, primary and alternate, but each is an
        /// independent string with its own guard.
        /// </summary>
        private string ssprimenum_ = "";
        public string ssprimenum
        {
            get { return ssprimenum_; }
            set
            {
                if (ssprimenum_ == value)
                {
                    return;
                }

                ssprimenum_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ssprimenum"));
            }
        }

        private string ssalternum_ = "";
        public string ssalternum
        {
            get { return ssalternum_; }
            set
            {
                if (ssalternum_ == value)
                {
                    return;
                }

                ssalternum_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ssalternum"));
            }
        }

        private string ssprimenome_ = "";
        public string ssprimenome
        {
            get { return ssprimenome_; }
            set
            {
                if (ssprimenome_ == value)
                {
                    return;
                }

                ssprimenome_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ssprimenome"));
            }
        }

        private string ssalternome_ = "";
        public string ssalternome
        {
            get { return ssalternome_; }
            set
            {
                if (ssalternome_ == value)
                {
                    return;
                }

                ssalternome_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ssalternome"));
            }
        }

        /// <summary>
        /// Free text; an empty value is the default and is not treated specially.
        /// </summary>
        private string consol_ = "";
        public string consol
        {
            get { return consol_; }
            set
            {
                if (consol_ == value)
                {
                    return;
                }

                consol_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("consol"));
            }
        }

        /// <summary>
        /// Long free text is stored whole; the equality check compares the full string on every
        /// assignment.
        /// </summary>
        private string observ_ = "";
        public string observ
        {
            get { return observ_; }
            set
            {
                if (observ_ == value)
                {
                    return;
                }

                observ_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("observ"));
            }
        }

        /// <summary>
        /// A single current address object, separate from the enderecos collection. Nothing here
        /// adds it to the collection or keeps it in sync with it.
        /// </summary>
        private Endereco endereco_ = null;
        public Endereco endereco
        {
            get { return endereco_; }
            set
            {
                // Unless Endereco overloads ==, this compares references: assigning a different
                // instance with identical contents notifies, while editing fields inside the
                // current instance never passes through this setter and raises nothing here.
                if (endereco_ == value)
                {
                    return;
                }

                endereco_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("endereco"));
            }
        }

        /// <summary>
        /// A public field, not a property, so replacing the whole collection raises no
        /// PropertyChanged. It is null until assigned. Adding or removing items raises the
        /// collection's own CollectionChanged, not a notification from this class. XmlArray names
        /// the wrapping element "Enderecos" when serialized with XmlSerializer.
        /// </summary>
        [XmlArray("Enderecos")]
        public ObservableCollection<Endereco> enderecos;

        /// <summary>
        /// Same arrangement as enderecos: a null-initialized public field outside the setter guard
        /// pattern, serialized under a "Contatos" element, with item changes reported only through
        /// the collection itself.
        /// </summary>
        [XmlArray("Contatos")]
        public ObservableCollection<Contato> contatos;
    }
}
