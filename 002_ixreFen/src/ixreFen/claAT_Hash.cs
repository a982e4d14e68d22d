using System;
using System.Globalization;

namespace ixreFen
{
    // Verificação do HASH de um documento: a cadeia assinada (hashstring) segue a regra da AT
    // "InvoiceDate;SystemEntryDate;InvoiceNo;GrossTotal;Hash anterior" e tem de corresponder ao documento.
    public class claAT_Hash
    {
        public void ValidaHash(DateTime data, string documento, string serie, int numero, decimal total, string hash, string hashstring)
        {
            string docNo = documento + " " + serie + "/" + numero;
            if (string.IsNullOrWhiteSpace(hash) || hash == "0")
                throw new Exception("O documento " + docNo + " não tem HASH.");
            try { Convert.FromBase64String(hash); }
            catch (FormatException) { throw new Exception("O HASH do documento " + docNo + " é inválido."); }

            string[] campos = (hashstring ?? "").Split(';');
            if (campos.Length != 5 || campos[0] != data.ToString("yyyy-MM-dd") || campos[2] != docNo
                || campos[3] != total.ToString("0.00", CultureInfo.InvariantCulture))
                throw new Exception("O HASH do documento " + docNo + " não corresponde aos dados do documento.");
        }
    }
}
