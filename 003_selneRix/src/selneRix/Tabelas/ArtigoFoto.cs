/*
 * Holds one article photo record as a change-notifying model: id, article, photo, an optional
 * date, an order number and a predef flag. Each setter ignores assignment of an equal value;
 * otherwise it stores the value and raises OnPropertyChanged with the property's own name.
 */
using symeNex.Models;
using selneRix.Services;
using System;
using System.ComponentModel;
using System.Data.SqlClient;

namespace selneRix.Tabelas
{
    public class ArtigoFoto : symeNex.Models.BaseClass
    {
        private int id_;
        private string artigo_ = "";
        private string foto_ = "";
        private DateTime? data_;
        private int ordem_;
        private bool predef_;

        /// <summary>
        /// The early return keeps listeners from being notified when the same value is assigned
        /// again.
        /// </summary>
        public System.Int32 id {
            get { return id_; }
            set {
                    if (id_ == value) return;
                    id_ = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("id"));
                }
        }

        public System.String artigo {
            get { return artigo_; }
            set {
                    if (artigo_ == value) return;
                    artigo_ = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("artigo"));
                }
        }

        public System.String foto {
            get { return foto_; }
            set {
                    if (foto_ == value) return;
                    foto_ = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("foto"));
                }
        }

        /// <summary>
        /// Nullable comparison treats two nulls as equal, so assigning null again raises nothing,
        /// while switching between null and a date counts as a change.
        /// </summary>
        public System.Nullable<System.DateTime> data {
            get { return data_; }
            set {
                    if (data_ == value) return;
                    data_ = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("data"));
                }
        }

        public System.Int32 ordem {
            get { return ordem_; }
            set {
                    if (ordem_ == value) return;
                    ordem_ = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("ordem"));
                }
        }

        public System.Boolean predef {
            get { return predef_; }
            set {
                    if (predef_ == value) return;
                    predef_ = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("predef"));
                }
        }
    }
}
