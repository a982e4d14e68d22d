/*
 * Holds one Controlo setting (ano, posto_id, codigo, nome, opnum, optxt) as a change-notifying
 * model, together with a built-in table of default settings keyed by ControloCodigo.
 * getDefaultValue maps a code to one pipe-delimited line and splits it into fields; GetDefault
 * calls it and turns those fields into a new Controlo through GlobalHelper conversions. Both
 * return null when the code has no line, and GetDefault also returns null when the code is NULL or
 * the parsed code comes out as NULL.
 */
using System;
using symeNex.Models;
using symeNex.Helpers;
using symeNex.Enumerators;

namespace selneRix.Models
{
    public class Controlo : BaseClass
    {
        private String _ano = "";
        private string _nome = "";
        private Int32 _posto_id = 0;
        private decimal _opnum = 0.0m;
        private string _optxt = "";
        /// <summary>
        /// Starts as ControloCodigo.NULL, which GetDefault treats as having no code.
        /// </summary>
        private ControloCodigo _codigo = ControloCodigo.NULL;

        public String ano { get { return _ano; } set { if (_ano == value) return; _ano = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ano")); } }
        public Int32 posto_id { get { return _posto_id; } set { if (_posto_id == value) return; _posto_id = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("posto_id")); } }
        public ControloCodigo codigo {
            get { return _codigo; }
            set {
                if (_codigo == value) return;
                _codigo = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("codigo"));
                
            } 
        }
        public String nome { get { return _nome; } set { if (_nome == value) return; _nome = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("nome")); } }
        public decimal opnum { get { return _opnum; } set { if (_opnum == value) return; _opnum = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("opnum")); } }
        public String optxt { get { return _optxt; } set { if (_optxt == value) return; _optxt = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("optxt")); } }

        // construtor
        public Controlo()
        {
        }

        public static Controlo GetDefault(ControloCodigo codigo_) {
            // NULL has no default line, so it is rejected before the table is consulted.
            if (codigo_ == ControloCodigo.NULL) return null;

            string[] values_ = getDefaultValue(codigo_);
            if (values_ == null) return null;
            Controlo control_ = new Controlo();
            // Every table line begins with "--|0|", so ano is "--" and posto_id is converted from
            // "0" for each default.
            control_.ano = values_[0];
            control_.posto_id = GlobalHelper.toInt(values_[1]);
            // The code is parsed back from the third field, such as "10101" for gestao_stocks,
            // with NULL passed as the fallback value; the codigo_ argument itself is not copied
            // in.
            control_.codigo = GlobalHelper.toEnum<ControloCodigo>(values_[2], ControloCodigo.NULL);
            control_.nome = GlobalHelper.toString(values_[3]);
            control_.opnum = GlobalHelper.toDecimal(values_[3]);
            // For pos_modo_func this is "GRID", for pos_modo_func_th_inc "501" and for
            // gestao_auto_agrupa_activo "0"; every other line has an empty sixth field.
            control_.optxt=  GlobalHelper.toString(values_[5]);
            // Checked after all assignments, so a line whose third field converts to NULL yields
            // null rather than a filled object.
            if (control_.codigo == ControloCodigo.NULL) return null;
            return control_;
        }

        // retorna os valores default dos codigos
        public static string[] getDefaultValue(ControloCodigo codigo_)
        {
            string line_ = null;
            // The checks are separate ifs with no else, so all twenty are evaluated on every call;
            // a code that is not listed leaves line_ null.
            if (codigo_ == ControloCodigo.gestao_stocks) line_ = "--|0|10101|Gestão de Stocks|||";
            if (codigo_ == ControloCodigo.gestao_multiarmazem) line_ = "--|0|10102|Multiarmazém|||";
            if (codigo_ == ControloCodigo.gestao_tpv) line_ = "--|0|10103|Multi Posto|||";
            if (codigo_ == ControloCodigo.gestao_doccont) line_ = "--|0|10201|Conversão de Documentos de Faturação|||";
            if (codigo_ == ControloCodigo.gestao_doccont_proc_compilado) line_ = "--|0|10202|Conversão de Documentos de Faturação|||";
            if (codigo_ == ControloCodigo.gestao_importexport_doccont) line_ = "--|0|10203|Importação Exportação Documentos de Faturação|||";
            if (codigo_ == ControloCodigo.gestao_autofatura) line_ = "--|0|10204|Auto-Faturação|||";
            if (codigo_ == ControloCodigo.gestao_envio_automatico_AT) line_ = "--|0|10211|Envio Automatico AT|||";
            if (codigo_ == ControloCodigo.gestao_conta_corrente_condicionada) line_ = "--|0|10301|Contas Correntes|||";
            if (codigo_ == ControloCodigo.gestao_conta_corrente_pvp_limite) line_ = "--|0|10401|Contas Correntes|||";
            if (codigo_ == ControloCodigo.gestao_obras) line_ = "--|0|10501|Gestão de Obras|||izObras";
            if (codigo_ == ControloCodigo.gestao_prod) line_ = "--|0|10601|Gestão de Produção|||";
            if (codigo_ == ControloCodigo.gestao_socio) line_ = "--|0|10701|Gestão de Sócios |||";
            if (codigo_ == ControloCodigo.gestao_ourivesarias) line_ = "--|0|10801|Gestão de Ourivesarias|||";
            if (codigo_ == ControloCodigo.gestao_website) line_ = "--|0|10901|Gestão de WebSite|||";
            if (codigo_ == ControloCodigo.filtro_obras) line_ = "--|0|26001|Filtro Obras|||frmObrasAutoManutencao";
            if (codigo_ == ControloCodigo.filtro_obras_situacao) line_ = "--|0|26002|Filtro Situação Obras|||frmObrasSituacao";
            if (codigo_ == ControloCodigo.pos_modo_func) line_ = "--|0|30001|Modo funcionamento POS||GRID|MaxPos-StartPage";
            if (codigo_ == ControloCodigo.pos_modo_func_th_inc) line_ = "--|0|30051|Modo funcionamento POS||501|MaxPos-StartPage";
            if (codigo_ == ControloCodigo.gestao_auto_agrupa_activo) line_ = "--|0|30061|Agrupa Artigos por Codigo||0|";
            if (line_ == null) return null;
            // Splitting on '|' keeps empty fields, so "--|0|10101|Gestão de Stocks|||" becomes
            // seven entries: "--", "0", "10101", "Gestão de Stocks" and three empty strings.
            return line_.Split('|');
        }


    }

}
