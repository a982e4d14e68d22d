/*
 * Holds a base URL, an account and a password. The three-argument constructor only copies its
 * arguments, and the empty one leaves them null.
 */
using System;

namespace symeNex.Models
{
    public class PrestaShopConfig
    {
        public String baseurl { get; set; }
        public String account { get; set; }
        public String password { get; set; }
        public PrestaShopConfig()
        {
        }
        public PrestaShopConfig(String _baseurl, String _account, String _password)
        {
            this.baseurl = _baseurl;
            this.account = _account;
            this.password = _password;
        }


    }
}
