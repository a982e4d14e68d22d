/*
 * Holds one XML-serializable record made of many scalar fields plus five child collections, and
 * offers a per-module debit/credit total and a static stock check. Every scalar setter compares
 * the incoming value with the stored one and calls the inherited OnPropertyChanged only on a real
 * change. The collection setters instead subscribe to each list's ListChanged event and turn every
 * item-level change into a notification under the collection's own property name, so a binding on
 * the parent sees edits inside the lists. moduloTotal reads modulosmov, so that collection must be
 * assigned before it is called.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Windows;
using System.ComponentModel;
using symeNex.Models;
using symeNex.Helpers;
using symeNex.ObservableCollections;
using symeNex.Enumerators;

namespace selneRix.Models
{
    /// <summary>
    /// XmlRoot fixes the root element name when an Obra is serialized on its own.
    /// </summary>
    [XmlRoot("Obra")]
    public class Obra : BaseClass
    {
        #region proprieties

        private int _id;
        public int id
        {
            get { return _id; }
            set
            {
                // The guard makes the setter idempotent: assigning the stored id again, 0 included
                // on a new object, leaves listeners unnotified.
                if (_id == value) { return; }
                _id = value;
                OnPropertyChanged(new PropertyChangedEventArgs("id"));
            }
        }

        protected string _codigo = "";
        public string codigo
        {
            get { return _codigo; }
            set
            {
                if (_codigo == value) { return; }
                _codigo = value;
                OnPropertyChanged(new PropertyChangedEventArgs("codigo"));
            }
        }

        protected string _pasta = "";
        public string pasta
        {
            get { return _pasta; }
            set
            {
                if (_pasta == value) { return; }
                _pasta = value;
                OnPropertyChanged(new PropertyChangedEventArgs("pasta"));
            }
        }

        /// <summary>
        /// Starts as a fresh Veiculo rather than null, so code can read veiculo members on a new
        /// Obra without a null check.
        /// </summary>
        private Veiculo _veiculo = new Veiculo();
        public Veiculo veiculo
        {
            get { return _veiculo; }
            set
            {
                // For Veiculo this compares references unless the type overloads ==, so a
                // different instance raises 'veiculo' even with matching contents.
                if (_veiculo == value) { return; }
                _veiculo = value;
                OnPropertyChanged(new PropertyChangedEventArgs("veiculo"));
            }
        }

        /// <summary>
        /// veiculoklm is text, not a number, so any format is stored exactly as given.
        /// </summary>
        private string _veiculoklm = "";
        public string veiculoklm
        {
            get { return _veiculoklm; }
            set
            {
                if (_veiculoklm == value) { return; }
                _veiculoklm = value;
                OnPropertyChanged(new PropertyChangedEventArgs("veiculoklm"));
            }
        }

        /// <summary>
        /// The backing field and the public name differ; the notification uses 'tipo_id', the name
        /// bindings see, not the field name.
        /// </summary>
        private int _obratipo_id;
        public int tipo_id
        {
            get { return _obratipo_id; }
            set
            {
                if (_obratipo_id == value) { return; }
                _obratipo_id = value;
                OnPropertyChanged(new PropertyChangedEventArgs("tipo_id"));
            }
        }

        /// <summary>
        /// No initializer, so a new Obra holds default(IvaSituacao) here until assigned.
        /// </summary>
        private IvaSituacao _ivasituacao;
        public IvaSituacao ivasituacao
        {
            get { return _ivasituacao; }
            set
            {
                if (_ivasituacao == value) { return; }
                _ivasituacao = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ivasituacao"));
            }
        }

        protected string _ivacl = "";
        public string ivacl
        {
            get { return _ivacl; }
            set
            {
                if (_ivacl == value) { return; }
                _ivacl = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ivacl"));
            }
        }

        protected int _precoref;
        public int precoref
        {
            get { return _precoref; }
            set
            {
                if (_precoref == value) { return; }
                _precoref = value;
                OnPropertyChanged(new PropertyChangedEventArgs("precoref"));
            }
        }

        private string _desig = "";
        public string desig
        {
            get { return _desig; }
            set
            {
                if (_desig == value) { return; }
                _desig = value;
                OnPropertyChanged(new PropertyChangedEventArgs("desig"));
            }
        }

        /// <summary>
        /// DateTime.Now is read when each Obra is constructed, including every object XmlSerializer
        /// creates before it reads stored values, so an Obra whose XML lacks this element keeps its
        /// creation time rather than null.
        /// </summary>
        private DateTime? _aberturadt = DateTime.Now;
        public DateTime? aberturadt
        {
            get { return _aberturadt; }
            set
            {
                // Nullable DateTime equality treats two nulls as equal and otherwise compares
                // ticks only, so the same instant with a different Kind is silent and the old Kind
                // is kept.
                if (_aberturadt == value) { return; }
                _aberturadt = value;
                OnPropertyChanged(new PropertyChangedEventArgs("aberturadt"));
            }
        }

        /// <summary>
        /// aberturauser and fechouser hold plain text and are not tied to aberturadt or fechodt;
        /// setting a date does not fill in the user.
        /// </summary>
        private string _aberturauser = "";
        public string aberturauser
        {
            get { return _aberturauser; }
            set
            {
                if (_aberturauser == value) { return; }
                _aberturauser = value;
                OnPropertyChanged(new PropertyChangedEventArgs("aberturauser"));
            }
        }

        /// <summary>
        /// Unlike aberturadt, this and fechodt start as null until a date is assigned.
        /// </summary>
        private DateTime? _fechodtprev;
        public DateTime? fechodtprev
        {
            get { return _fechodtprev; }
            set
            {
                if (_fechodtprev == value) { return; }
                _fechodtprev = value;
                OnPropertyChanged(new PropertyChangedEventArgs("fechodtprev"));
            }
        }

        private DateTime? _fechodt;
        public DateTime? fechodt
        {
            get { return _fechodt; }
            set
            {
                if (_fechodt == value) { return; }
                _fechodt = value;
                OnPropertyChanged(new PropertyChangedEventArgs("fechodt"));
            }
        }

        /// <summary>
        /// fechodoc_id stays 0 until assigned; the setter accepts any int, negative included, with
        /// no range check.
        /// </summary>
        private int _fechodoc_id;
        public int fechodoc_id
        {
            get { return _fechodoc_id; }
            set
            {
                if (_fechodoc_id == value) { return; }
                _fechodoc_id = value;
                OnPropertyChanged(new PropertyChangedEventArgs("fechodoc_id"));
            }
        }

        private string _fechouser = "";
        public string fechouser
        {
            get { return _fechouser; }
            set
            {
                if (_fechouser == value) { return; }
                _fechouser = value;
                OnPropertyChanged(new PropertyChangedEventArgs("fechouser"));
            }
        }

        /// <summary>
        /// responsavel_id and the responsavel text are separate properties; updating the id leaves
        /// the text unchanged and only raises 'responsavel_id'.
        /// </summary>
        private int _responsavel_id;
        public int responsavel_id
        {
            get { return _responsavel_id; }
            set
            {
                if (_responsavel_id == value) { return; }
                _responsavel_id = value;
                OnPropertyChanged(new PropertyChangedEventArgs("responsavel_id"));
            }
        }

        private string _responsavel = "";
        public string responsavel
        {
            get { return _responsavel; }
            set
            {
                if (_responsavel == value) { return; }
                _responsavel = value;
                OnPropertyChanged(new PropertyChangedEventArgs("responsavel"));
            }
        }

        private string _conceito = "";
        public string conceito
        {
            get { return _conceito; }
            set
            {
                if (_conceito == value) { return; }
                _conceito = value;
                OnPropertyChanged(new PropertyChangedEventArgs("conceito"));
            }
        }

        private string _restricoes = "";
        public string restricoes
        {
            get { return _restricoes; }
            set
            {
                if (_restricoes == value) { return; }
                _restricoes = value;
                OnPropertyChanged(new PropertyChangedEventArgs("restricoes"));
            }
        }

        /// <summary>
        /// Decimal equality ignores trailing zeros: with qt = 1.0M, assigning 1.00M returns early,
        /// keeps the stored scale 1.0 and raises nothing.
        /// </summary>
        private decimal _qt = 0.0M;
        public decimal qt
        {
            get { return _qt; }
            set
            {
                if (_qt == value) { return; }
                _qt = value;
                OnPropertyChanged(new PropertyChangedEventArgs("qt"));
            }
        }

        /// <summary>
        /// area uses the same decimal comparison; 0.0M and 0M count as equal, so assigning 0 to a
        /// new Obra is silent.
        /// </summary>
        private decimal _area = 0.0M;
        public decimal area
        {
            get { return _area; }
            set
            {
                if (_area == value) { return; }
                _area = value;
                OnPropertyChanged(new PropertyChangedEventArgs("area"));
            }
        }

        private DateTime? _designdt;
        public DateTime? designdt
        {
            get { return _designdt; }
            set
            {
                if (_designdt == value) { return; }
                _designdt = value;
                OnPropertyChanged(new PropertyChangedEventArgs("designdt"));
            }
        }

        private string _designdesig = "";
        public string designdesig
        {
            get { return _designdesig; }
            set
            {
                if (_designdesig == value) { return; }
                _designdesig = value;
                OnPropertyChanged(new PropertyChangedEventArgs("designdesig"));
            }
        }

        private DateTime? _proddt;
        public DateTime? proddt
        {
            get { return _proddt; }
            set
            {
                if (_proddt == value) { return; }
                _proddt = value;
                OnPropertyChanged(new PropertyChangedEventArgs("proddt"));
            }
        }

        private string _proddesig = "";
        public string proddesig
        {
            get { return _proddesig; }
            set
            {
                if (_proddesig == value) { return; }
                _proddesig = value;
                OnPropertyChanged(new PropertyChangedEventArgs("proddesig"));
            }
        }

        private string _prodcoroas = "";
        public string prodcoroas
        {
            get { return _prodcoroas; }
            set
            {
                if (_prodcoroas == value) { return; }
                _prodcoroas = value;
                OnPropertyChanged(new PropertyChangedEventArgs("prodcoroas"));
            }
        }

        private string _prodgengiva = "";
        public string prodgengiva
        {
            get { return _prodgengiva; }
            set
            {
                if (_prodgengiva == value) { return; }
                _prodgengiva = value;
                OnPropertyChanged(new PropertyChangedEventArgs("prodgengiva"));
            }
        }

        private string _prodprettou = "";
        public string prodprettou
        {
            get { return _prodprettou; }
            set
            {
                if (_prodprettou == value) { return; }
                _prodprettou = value;
                OnPropertyChanged(new PropertyChangedEventArgs("prodprettou"));
            }
        }

        private string _prodceramica = "";
        public string prodceramica
        {
            get { return _prodceramica; }
            set
            {
                if (_prodceramica == value) { return; }
                _prodceramica = value;
                OnPropertyChanged(new PropertyChangedEventArgs("prodceramica"));
            }
        }

        /// <summary>
        /// Stored as decimal so fractional amounts such as 1.5 keep exact values; no sign or range
        /// is enforced.
        /// </summary>
        private decimal _prodtempo = 0.0M;
        public decimal prodtempo
        {
            get { return _prodtempo; }
            set
            {
                if (_prodtempo == value) { return; }
                _prodtempo = value;
                OnPropertyChanged(new PropertyChangedEventArgs("prodtempo"));
            }
        }

        /// <summary>
        /// prodservicos and prodprodutos are independent decimals; nothing in the class sums them
        /// or relates them to prodtempo or to modulosmov.
        /// </summary>
        private decimal _prodservicos = 0.0M;
        public decimal prodservicos
        {
            get { return _prodservicos; }
            set
            {
                if (_prodservicos == value) { return; }
                _prodservicos = value;
                OnPropertyChanged(new PropertyChangedEventArgs("prodservicos"));
            }
        }

        private decimal _prodprodutos = 0.0M;
        public decimal prodprodutos
        {
            get { return _prodprodutos; }
            set
            {
                if (_prodprodutos == value) { return; }
                _prodprodutos = value;
                OnPropertyChanged(new PropertyChangedEventArgs("prodprodutos"));
            }
        }

        /// <summary>
        /// The same split applies to prodresp_id and prodresponsavel: each raises only its own
        /// name.
        /// </summary>
        private int _prodresp_id;
        public int prodresp_id
        {
            get { return _prodresp_id; }
            set
            {
                if (_prodresp_id == value) { return; }
                _prodresp_id = value;
                OnPropertyChanged(new PropertyChangedEventArgs("prodresp_id"));
            }
        }

        private string _prodresponsavel = "";
        public string prodresponsavel
        {
            get { return _prodresponsavel; }
            set
            {
                if (_prodresponsavel == value) { return; }
                _prodresponsavel = value;
                OnPropertyChanged(new PropertyChangedEventArgs("prodresponsavel"));
            }
        }

        private string _colaboraint = "";
        public string colaboraint
        {
            get { return _colaboraint; }
            set
            {
                if (_colaboraint == value) { return; }
                _colaboraint = value;
                OnPropertyChanged(new PropertyChangedEventArgs("colaboraint"));
            }
        }

        private string _colaboraext = "";
        public string colaboraext
        {
            get { return _colaboraext; }
            set
            {
                if (_colaboraext == value) { return; }
                _colaboraext = value;
                OnPropertyChanged(new PropertyChangedEventArgs("colaboraext"));
            }
        }

        /// <summary>
        /// The property is virtual and the field protected, so a derived class can replace how
        /// situacao is read or stored; a new Obra starts with a fresh Situacao instance, not null.
        /// </summary>
        protected Situacao _situacao = new Situacao();
        public virtual Situacao situacao
        {
            get { return _situacao; }
            set
            {
                if (_situacao == value) { return; }
                _situacao = value;
                OnPropertyChanged(new PropertyChangedEventArgs("situacao"));
            }
        }

        /// <summary>
        /// Like aberturadt, situacaodt defaults to the construction time, so a new Obra has a
        /// non-null date here.
        /// </summary>
        private DateTime? _situacaodt = DateTime.Now;
        public DateTime? situacaodt
        {
            get { return _situacaodt; }
            set
            {
                if (_situacaodt == value) { return; }
                _situacaodt = value;
                OnPropertyChanged(new PropertyChangedEventArgs("situacaodt"));
            }
        }

        /// <summary>
        /// situacaoent_id, situacaomot and situacaodt are not updated when situacao changes;
        /// callers that replace situacao must set them separately if they need them to match.
        /// </summary>
        private int _situacaoent_id;
        public int situacaoent_id
        {
            get { return _situacaoent_id; }
            set
            {
                if (_situacaoent_id == value) { return; }
                _situacaoent_id = value;
                OnPropertyChanged(new PropertyChangedEventArgs("situacaoent_id"));
            }
        }

        private string _situacaomot = "";
        public string situacaomot
        {
            get { return _situacaomot; }
            set
            {
                if (_situacaomot == value) { return; }
                _situacaomot = value;
                OnPropertyChanged(new PropertyChangedEventArgs("situacaomot"));
            }
        }

        private int _cliente_id;
        public int cliente_id
        {
            get { return _cliente_id; }
            set
            {
                if (_cliente_id == value) { return; }
                _cliente_id = value;
                OnPropertyChanged(new PropertyChangedEventArgs("cliente_id"));
            }
        }

        /// <summary>
        /// nif starts as the two-letter text "PT" instead of empty, so a new Obra carries that text
        /// until it is replaced; assigning "" is a change and raises 'nif'.
        /// </summary>
        private string _nif = "PT";
        public string nif
        {
            get { return _nif; }
            set
            {
                if (_nif == value) { return; }
                _nif = value;
                OnPropertyChanged(new PropertyChangedEventArgs("nif"));
            }
        }

        private string _cliente = "";
        public string cliente
        {
            get { return _cliente; }
            set
            {
                if (_cliente == value) { return; }
                _cliente = value;
                OnPropertyChanged(new PropertyChangedEventArgs("cliente"));
            }
        }

        private int _endereco_id;
        public int endereco_id
        {
            get { return _endereco_id; }
            set
            {
                if (_endereco_id == value) { return; }
                _endereco_id = value;
                OnPropertyChanged(new PropertyChangedEventArgs("endereco_id"));
            }
        }

        private string _rua = "";
        public string rua
        {
            get { return _rua; }
            set
            {
                if (_rua == value) { return; }
                _rua = value;
                OnPropertyChanged(new PropertyChangedEventArgs("rua"));
            }
        }

        private string _porta = "";
        public string porta
        {
            get { return _porta; }
            set
            {
                if (_porta == value) { return; }
                _porta = value;
                OnPropertyChanged(new PropertyChangedEventArgs("porta"));
            }
        }

        private string _andar = "";
        public string andar
        {
            get { return _andar; }
            set
            {
                if (_andar == value) { return; }
                _andar = value;
                OnPropertyChanged(new PropertyChangedEventArgs("andar"));
            }
        }

        /// <summary>
        /// rua, porta, andar, morada, codpostal and local are independent strings; nothing here
        /// keeps morada consistent with the others.
        /// </summary>
        private string _morada = "";
        public string morada
        {
            get { return _morada; }
            set
            {
                if (_morada == value) { return; }
                _morada = value;
                OnPropertyChanged(new PropertyChangedEventArgs("morada"));
            }
        }

        private string _codpostal = "";
        public string codpostal
        {
            get { return _codpostal; }
            set
            {
                if (_codpostal == value) { return; }
                _codpostal = value;
                OnPropertyChanged(new PropertyChangedEventArgs("codpostal"));
            }
        }

        private string _local = "";
        public string local
        {
            get { return _local; }
            set
            {
                if (_local == value) { return; }
                _local = value;
                OnPropertyChanged(new PropertyChangedEventArgs("local"));
            }
        }

        private string _telefone = "";
        public string telefone
        {
            get { return _telefone; }
            set
            {
                if (_telefone == value) { return; }
                _telefone = value;
                OnPropertyChanged(new PropertyChangedEventArgs("telefone"));
            }
        }

        private string _email = "";
        public string email
        {
            get { return _email; }
            set
            {
                if (_email == value) { return; }
                _email = value;
                OnPropertyChanged(new PropertyChangedEventArgs("email"));
            }
        }

        private string _cliref = "";
        public string cliref
        {
            get { return _cliref; }
            set
            {
                if (_cliref == value) { return; }
                _cliref = value;
                OnPropertyChanged(new PropertyChangedEventArgs("cliref"));
            }
        }

        /// <summary>
        /// paciente_id and paciente are stored separately, so changing one raises only its own name
        /// and leaves the other as it was.
        /// </summary>
        private int _paciente_id;
        public int paciente_id
        {
            get { return _paciente_id; }
            set
            {
                if (_paciente_id == value) { return; }
                _paciente_id = value;
                OnPropertyChanged(new PropertyChangedEventArgs("paciente_id"));
            }
        }

        private string _paciente = "";
        public string paciente
        {
            get { return _paciente; }
            set
            {
                if (_paciente == value) { return; }
                _paciente = value;
                OnPropertyChanged(new PropertyChangedEventArgs("paciente"));
            }
        }

        private int _medico_id;
        public int medico_id
        {
            get { return _medico_id; }
            set
            {
                if (_medico_id == value) { return; }
                _medico_id = value;
                OnPropertyChanged(new PropertyChangedEventArgs("medico_id"));
            }
        }

        private string _medico = "";
        public string medico
        {
            get { return _medico; }
            set
            {
                if (_medico == value) { return; }
                _medico = value;
                OnPropertyChanged(new PropertyChangedEventArgs("medico"));
            }
        }

        private string _estab = "";
        public string estab
        {
            get { return _estab; }
            set
            {
                if (_estab == value) { return; }
                _estab = value;
                OnPropertyChanged(new PropertyChangedEventArgs("estab"));
            }
        }

        private string _estabcod = "";
        public string estabcod
        {
            get { return _estabcod; }
            set
            {
                if (_estabcod == value) { return; }
                _estabcod = value;
                OnPropertyChanged(new PropertyChangedEventArgs("estabcod"));
            }
        }

        private string _observ = "";
        public string observ
        {
            get { return _observ; }
            set
            {
                if (_observ == value) { return; }
                _observ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("observ"));
            }
        }

        /// <summary>
        /// Has no initializer, so seccoes is null until assigned.
        /// </summary>
        private ObservableCollectionWithRemoving<ObraSeccao> _seccoes;
        public ObservableCollectionWithRemoving<ObraSeccao> seccoes
        {
            get { return _seccoes; }
            // After storing and subscribing, the setter treats the collection as a
            // BindingList<ObraSeccao>, turns RaiseListChangedEvents on so ListChanged actually
            // fires, and allows edits through bound views.
            set
            {
                // No equality guard: each assignment, even of the same collection, runs these
                // steps, and no 'seccoes' notification is raised for the swap itself.
                _seccoes = value;
                // Each assignment adds one more subscription and the previous collection keeps its
                // handler, so a collection assigned twice raises 'seccoes' twice per change.
                // Assigning null throws NullReferenceException here after the field has already
                // been set to null.
                _seccoes.ListChanged += seccoes_ListChanged;
                ((System.ComponentModel.BindingList<ObraSeccao>)_seccoes).RaiseListChangedEvents = true;
                ((System.ComponentModel.BindingList<ObraSeccao>)_seccoes).AllowEdit = true;
            }
        }

        /// <summary>
        /// Maps every list event (add, remove, item change, reset) to one PropertyChanged named
        /// 'seccoes'; the ListChangedEventArgs details are dropped, so listeners must re-read the
        /// whole collection.
        /// </summary>
        void seccoes_ListChanged(object sender, ListChangedEventArgs e)
        {
            OnPropertyChanged(new PropertyChangedEventArgs("seccoes"));
        }

        private ObservableCollectionWithRemoving<ObraModuloMov> _modulosmov;
        public ObservableCollectionWithRemoving<ObraModuloMov> modulosmov
        {
            get { return _modulosmov; }
            set
            {
                _modulosmov = value;
                _modulosmov.ListChanged += modulosmov_ListChanged;
                ((System.ComponentModel.BindingList<ObraModuloMov>)_modulosmov).RaiseListChangedEvents = true;
                ((System.ComponentModel.BindingList<ObraModuloMov>)_modulosmov).AllowEdit = true;
            }
        }

        /// <summary>
        /// A notification here recomputes nothing; listeners that show moduloTotal values must call
        /// it again on each 'modulosmov' event.
        /// </summary>
        void modulosmov_ListChanged(object sender, ListChangedEventArgs e)
        {
            OnPropertyChanged(new PropertyChangedEventArgs("modulosmov"));
        }

        /// <summary>
        /// tarefas, linhas and ficheiros use the same null-until-assigned, subscribe-on-set scheme,
        /// each forwarding under its own name.
        /// </summary>
        private ObservableCollectionWithRemoving<Tarefa> _tarefas;
        public ObservableCollectionWithRemoving<Tarefa> tarefas
        {
            get { return _tarefas; }
            set
            {
                _tarefas = value;
                _tarefas.ListChanged += tarefas_ListChanged;
                ((System.ComponentModel.BindingList<Tarefa>)_tarefas).RaiseListChangedEvents = true;
                ((System.ComponentModel.BindingList<Tarefa>)_tarefas).AllowEdit = true;
            }
        }

        void tarefas_ListChanged(object sender, ListChangedEventArgs e)
        {
            OnPropertyChanged(new PropertyChangedEventArgs("tarefas"));
        }

        /// <summary>
        /// Setting linhas to a collection shared with another Obra makes both objects raise
        /// 'linhas' for the same edit, since each adds its own handler.
        /// </summary>
        private ObservableCollectionWithRemoving<DocLinha> _linhas;
        public ObservableCollectionWithRemoving<DocLinha> linhas
        {
            get { return _linhas; }
            set
            {
                _linhas = value;
                _linhas.ListChanged += linhas_ListChanged;
                ((System.ComponentModel.BindingList<DocLinha>)_linhas).RaiseListChangedEvents = true;
                ((System.ComponentModel.BindingList<DocLinha>)_linhas).AllowEdit = true;
            }
        }

        void linhas_ListChanged(object sender, ListChangedEventArgs e)
        {
            OnPropertyChanged(new PropertyChangedEventArgs("linhas"));
        }

        private ObservableCollectionWithRemoving<Ficheiro> _ficheiros;
        public ObservableCollectionWithRemoving<Ficheiro> ficheiros
        {
            get { return _ficheiros; }
            set
            {
                _ficheiros = value;
                _ficheiros.ListChanged += ficheiros_ListChanged;
                ((System.ComponentModel.BindingList<Ficheiro>)_ficheiros).RaiseListChangedEvents = true;
                ((System.ComponentModel.BindingList<Ficheiro>)_ficheiros).AllowEdit = true;
            }
        }

        /// <summary>
        /// The sender is ignored, so events from an older ficheiros collection that is still
        /// subscribed also raise 'ficheiros' on this object.
        /// </summary>
        void ficheiros_ListChanged(object sender, ListChangedEventArgs e)
        {
            OnPropertyChanged(new PropertyChangedEventArgs("ficheiros"));
        }

        public object DocLinha { get; private set; }
        #endregion //proprieties

        /// <summary>
        /// Sums valor over the modulosmov entries whose obramod_id equals modulo and whose dbcr
        /// equals the requested side, counting only entries marked "D" or "C"; with no match the
        /// sum is 0. Example: entries (3, "D", 10), (3, "C", 4), (5, "D", 7) give moduloTotal(3) =
        /// 10 and moduloTotal(3, "C") = 4.
        /// </summary>
        public decimal moduloTotal(int modulo, string dbcr = "D")
        {
            // Because dbcr must match both this list and the argument, any argument other than
            // exact "D" or "C", such as "d" or null, yields 0; string comparison here is ordinal
            // and case-sensitive.
            string[] allowedStatus = { "D", "C" };
            // Walks the whole list on every call with no caching; modulosmov must be assigned
            // first, otherwise Where receives null and throws ArgumentNullException.
            return modulosmov.Where(w => allowedStatus.Contains(w.dbcr) && w.obramod_id == modulo && w.dbcr == dbcr).Sum(x => x.valor);
        }

        /// <summary>
        /// Static stock check on a quantity: returns null when there is nothing to report, returns
        /// a warning text when a negative quantity is allowed but should be flagged, and throws
        /// when it is not allowed. Each flag is passed through GlobalHelper.toBool before it is
        /// tested.
        /// </summary>
        public static string CheckExistencias(decimal _qt, bool _negativopossivel = true, bool _avisasenegativo = false)
        {
            // Only strictly negative quantities are checked; 0 and positive values return null
            // whatever the flags.
            if (_qt < 0)
            {
                // Refusal wins over the warning: when the first flag reads false the method throws
                // a plain Exception carrying the message, and the warning flag is never read.
                // Example: _qt = -2 with that flag false throws.
                if (!GlobalHelper.toBool(_negativopossivel)) { throw new Exception("As existências do artigo não permitem continuar!"); }

                // Reached only when negatives are allowed; with _qt = -2 and the warning flag true
                // the caller gets the text back and decides how to show it, otherwise execution
                // falls through to null.
                if (GlobalHelper.toBool(_avisasenegativo)) { return "O artigo não tem existências para continuar!"; }
            }

            // null is the continue-silently result, so callers must null-check before displaying
            // anything.
            return null;
        }
    }
}
