/*
 * Stores a country part and a number part as separate strings and exposes Nif as their trimmed
 * concatenation with no separator, so Pais "PT" and Numero "123" read back as "PT123". Each part
 * is passed through NIFHelper when set, with "PT" as the second argument to the country routines,
 * and each setter notifies through OnPropertyChanged.
 */
using symeNex.Helpers;
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace symeNex.Models
{
    public class NIF : BaseClass
    {
        private string _pais = "";
        private string _numero = "";

        public string Nif
        {
            get
            {
                return _pais.Trim() + _numero.Trim();
            }
            set
            {
            // Procurar País no Nif
                var pais_ = NIFHelper.NifPaisNumero(value, "PT");
            // Actualizar País no Nif
                Pais = pais_;
            // Actualizar Número no Nif
                Numero = pais_;
            // Notificar a Alteração de NIF
                OnPropertyChanged(new PropertyChangedEventArgs("Nif"));
            }
        }

        public string Pais
        {
            get
            {
                return _pais;
            }
            set
            {
                // The guard compares the raw incoming value with the stored, already normalized
                // one. A value that differs as typed but normalizes to the current one is
                // therefore reassigned and still notifies.
                if (_pais == value)
                    return;
                _pais = NIFHelper.NifPais(value, "PT");
                // Notificar a Alteração de País
                OnPropertyChanged(new PropertyChangedEventArgs("Pais"));
            }
        }

        public string Numero
        {
            get
            {
                return _numero;
            }
            set
            {
                if (_numero == value)
                    return;
                _numero = NIFHelper.NifNumero(value);
                // Notificar a Alteração de Número
                OnPropertyChanged(new PropertyChangedEventArgs("Numero"));
            }
        }

        public NIF() : base()
        {
        }

        public NIF(string nif_) : base()
        {
            Nif = nif_;
        }

        public NIF(string pais_, string numero_)  : base()
        {
            // The values are normalized here and then again inside the Pais and Numero setters.
            Pais = NIFHelper.NifPais(pais_, "PT");
            Numero = NIFHelper.NifNumero(numero_);
        }
    }
}
