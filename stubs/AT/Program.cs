// Stand-in for the tax authority's (AT) web services: e-fatura RegisterInvoice (/fews/faturas) and transport documents
// (/sgdtws/documentosTransporte), plain HTTP on 127.0.0.1. It decrypts the WS-Security UsernameToken with the stand-in
// private key (Certificados/chaves, made by ATCertificados.csproj), checks the credentials and the document by the
// service's rules, and answers ReturnCode/ReturnMessage (+ DocumentNumber/ATDocCodeID) computed from the request.
// Usage: dotnet AT.dll <url prefix, e.g. http://127.0.0.1:14380/> <private key .pem> <nif/subuser>=<password>...
using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

static class Program
{
    static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
    static readonly XNamespace Wss = "http://schemas.xmlsoap.org/ws/2002/12/secext";
    static readonly XNamespace Fat = "http://servicos.portaldasfinancas.gov.pt/faturas/";
    static readonly XNamespace Dt = "https://servicos.portaldasfinancas.gov.pt/sgdtws/documentosTransporte/";
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static RSA Chave;
    static readonly Dictionary<string, string> Utilizadores = new();

    static void Main(string[] args)
    {
        Chave = RSA.Create();
        Chave.ImportFromPem(File.ReadAllText(args[1]));
        foreach (var u in args.Skip(2)) { var p = u.Split('=', 2); Utilizadores[p[0]] = p[1]; }
        var listener = new HttpListener();
        listener.Prefixes.Add(args[0]);
        listener.Start();
        Console.WriteLine("AT stand-in on " + args[0]);
        while (true)
        {
            var ctx = listener.GetContext();
            int status = 200;
            string resposta;
            try
            {
                string corpo = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                resposta = Responder(ctx.Request.Url.AbsolutePath.TrimEnd('/'), XDocument.Parse(corpo));
            }
            catch (Exception ex) { status = 500; resposta = Fault(ex.Message); }
            byte[] b = Encoding.UTF8.GetBytes(resposta);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "text/xml; charset=utf-8";
            ctx.Response.OutputStream.Write(b);
            ctx.Response.Close();
        }
    }

    static string Responder(string caminho, XDocument pedido)
    {
        var token = pedido.Descendants(Wss + "UsernameToken").FirstOrDefault() ?? throw new Exception("Pedido sem UsernameToken.");
        string utilizador = Valor(token, Wss + "Username");
        byte[] chave;
        try { chave = Chave.Decrypt(Convert.FromBase64String(Valor(token, Wss + "Nonce")), RSAEncryptionPadding.Pkcs1); }
        catch (Exception) { throw new Exception("Nonce inválido: chave simétrica não cifrada com a chave pública da AT."); }
        string password = Decifrar(chave, Valor(token, Wss + "Password"));
        if (!DateTime.TryParseExact(Decifrar(chave, Valor(token, Wss + "Created")), "yyyy-MM-dd'T'HH:mm:ss.ff'Z'", Inv, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var criado)
            || Math.Abs((DateTime.UtcNow - criado).TotalMinutes) > 5)
            throw new Exception("Created inválido ou fora do intervalo de 5 minutos.");
        if (!Utilizadores.TryGetValue(utilizador, out var certa) || certa != password)
            throw new Exception("Autenticação falhou: utilizador ou senha inválidos.");
        var body = pedido.Root.Element(Soap + "Body") ?? throw new Exception("Envelope sem Body.");
        if (caminho.EndsWith("/fews/faturas") && body.Element(Fat + "RegisterInvoiceElem") is XElement fatura)
            return RegisterInvoice(utilizador, fatura);
        if (caminho.EndsWith("/sgdtws/documentosTransporte") && body.Element(Dt + "envioDocumentoTransporteRequestElem") is XElement guia)
            return DocumentoTransporte(utilizador, guia);
        throw new Exception("Operação desconhecida em " + caminho + ".");
    }

    static string RegisterInvoice(string utilizador, XElement f)
    {
        int codigo = 0;
        string msg = ValidarFatura(utilizador, f, ref codigo) ?? "Documento registado com sucesso.";
        return Envelope(new XElement(Fat + "RegisterInvoiceResponseElem",
            new XElement("ReturnCode", codigo), new XElement("ReturnMessage", msg)));
    }

    static string ValidarFatura(string utilizador, XElement f, ref int codigo)
    {
        string nif = Valor(f, "TaxRegistrationNumber");
        if (!NifValido(nif)) { codigo = -2; return "TaxRegistrationNumber inválido: " + nif; }
        if (!utilizador.StartsWith(nif + "/")) { codigo = -3; return "O utilizador " + utilizador + " não pode comunicar documentos do NIF " + nif + "."; }
        if (!Regex.IsMatch(Valor(f, Fat + "InvoiceNo"), @"^\S+ \S+/[0-9]+$")) { codigo = -4; return "InvoiceNo inválido: " + Valor(f, Fat + "InvoiceNo"); }
        if (!DateTime.TryParseExact(Valor(f, Fat + "InvoiceDate"), "yyyy-MM-dd", Inv, DateTimeStyles.None, out var data) || data > DateTime.Today)
        { codigo = -5; return "InvoiceDate inválida ou futura: " + Valor(f, Fat + "InvoiceDate"); }
        if (!new[] { "FT", "FS", "FR", "ND", "NC" }.Contains(Valor(f, Fat + "InvoiceType"))) { codigo = -6; return "InvoiceType inválido: " + Valor(f, Fat + "InvoiceType"); }
        if (!new[] { "N", "A" }.Contains(Valor(f, Fat + "InvoiceStatus"))) { codigo = -6; return "InvoiceStatus inválido: " + Valor(f, Fat + "InvoiceStatus"); }
        var internacional = f.Element("InternationalCustomerTaxID");
        if (internacional != null)
        {
            if (Valor(internacional, "TaxIDNumber") == "" || !Regex.IsMatch(Valor(internacional, "TaxIDCountry"), "^[A-Z]{2}$") || Valor(internacional, "TaxIDCountry") == "PT")
            { codigo = -7; return "InternationalCustomerTaxID inválido: " + Valor(internacional, "TaxIDNumber") + " / " + Valor(internacional, "TaxIDCountry"); }
        }
        else if (!NifValido(Valor(f, "CustomerTaxID"))) { codigo = -7; return "CustomerTaxID inválido ou em falta: " + Valor(f, "CustomerTaxID"); }
        var linhas = f.Elements("Line").ToList();
        if (linhas.Count == 0) { codigo = -8; return "O documento não tem linhas."; }
        decimal credito = 0, debito = 0, imposto = 0;
        foreach (var l in linhas)
        {
            var c = l.Element(Fat + "CreditAmount"); var d = l.Element(Fat + "DebitAmount"); var t = l.Element(Fat + "Tax");
            if ((c == null) == (d == null) || t == null) { codigo = -8; return "Cada linha tem um CreditAmount ou um DebitAmount e um Tax."; }
            if (!decimal.TryParse((c ?? d).Value, NumberStyles.Number, Inv, out var valor) || valor < 0
                || !decimal.TryParse(Valor(t, Fat + "TaxPercentage"), NumberStyles.Number, Inv, out var taxa) || taxa < 0 || taxa > 100)
            { codigo = -8; return "Valor ou TaxPercentage inválido numa linha."; }
            if (!new[] { "IVA", "IS", "NS" }.Contains(Valor(t, Fat + "TaxType")) || !Regex.IsMatch(Valor(t, Fat + "TaxCountryRegion"), "^(PT-AC|PT-MA|[A-Z]{2})$"))
            { codigo = -8; return "TaxType ou TaxCountryRegion inválido numa linha."; }
            if (taxa == 0 && Valor(l, Fat + "TaxExemptionReason") == "") { codigo = -8; return "Linha com taxa 0 sem TaxExemptionReason."; }
            if (c != null) credito += valor; else debito += valor;
            imposto += valor * taxa / 100;
        }
        var tot = f.Element("DocumentTotals");
        decimal Total(string n) => decimal.TryParse(tot == null ? "" : Valor(tot, Fat + n), NumberStyles.Number, Inv, out var v) ? v : -1;
        decimal liquido = Math.Abs(credito - debito), tolerancia = 0.01m * linhas.Count;
        if (Total("NetTotal") != liquido) { codigo = -9; return "NetTotal " + Total("NetTotal") + " não corresponde à soma das linhas " + liquido + "."; }
        if (Math.Abs(Total("TaxPayable") - Math.Abs(imposto)) > tolerancia) { codigo = -9; return "TaxPayable " + Total("TaxPayable") + " não corresponde ao imposto das linhas " + Math.Round(imposto, 2) + "."; }
        if (Math.Abs(Total("GrossTotal") - Total("NetTotal") - Total("TaxPayable")) > 0.01m) { codigo = -9; return "GrossTotal diferente de NetTotal + TaxPayable."; }
        return null;
    }

    static string DocumentoTransporte(string utilizador, XElement g)
    {
        int codigo = 0;
        string numero = Valor(g, "DocumentNumber"), atcud = "";
        string msg = ValidarGuia(utilizador, g, ref codigo, ref atcud);
        var resposta = new XElement(Dt + "envioDocumentoTransporteResponseElem",
            new XElement("ResponseStatus", new XElement("ReturnCode", codigo), new XElement("ReturnMessage", msg ?? "OK")));
        if (msg == null) resposta.Add(new XElement("DocumentNumber", numero), new XElement("ATDocCodeID", atcud));
        return Envelope(resposta);
    }

    static string ValidarGuia(string utilizador, XElement g, ref int codigo, ref string atDocCodeID)
    {
        string nif = Valor(g, "TaxRegistrationNumber");
        if (!NifValido(nif)) { codigo = -2; return "TaxRegistrationNumber inválido: " + nif; }
        if (!utilizador.StartsWith(nif + "/")) { codigo = -3; return "O utilizador " + utilizador + " não pode comunicar documentos do NIF " + nif + "."; }
        if (Valor(g, "CompanyName") == "" || !MoradaCompleta(g.Element("CompanyAddress"))) { codigo = -4; return "CompanyName ou CompanyAddress em falta."; }
        string numero = Valor(g, "DocumentNumber");
        if (!Regex.IsMatch(numero, @"^\S+ \S+/[0-9]+$")) { codigo = -4; return "DocumentNumber inválido: " + numero; }
        if (!new[] { "N", "T", "A", "F", "R" }.Contains(Valor(g, "MovementStatus")) || !new[] { "GR", "GT", "GA", "GC", "GD" }.Contains(Valor(g, "MovementType")))
        { codigo = -5; return "MovementStatus ou MovementType inválido: " + Valor(g, "MovementStatus") + "/" + Valor(g, "MovementType"); }
        if (!DateTime.TryParseExact(Valor(g, "MovementDate"), "yyyy-MM-dd", Inv, DateTimeStyles.None, out var data)) { codigo = -5; return "MovementDate inválida."; }
        if (!NifValido(Valor(g, "CustomerTaxID")) && !NifValido(Valor(g, "SupplierTaxID"))) { codigo = -6; return "CustomerTaxID ou SupplierTaxID inválido ou em falta."; }
        if (!MoradaCompleta(g.Element("AddressFrom")) || (g.Element("AddressTo") != null && !MoradaCompleta(g.Element("AddressTo"))))
        { codigo = -7; return "AddressFrom (ou AddressTo) incompleta."; }
        if (!DateTime.TryParseExact(Valor(g, "MovementStartTime"), "yyyy-MM-dd'T'HH:mm:ss", Inv, DateTimeStyles.None, out var inicio) || inicio.Date < data)
        { codigo = -7; return "MovementStartTime inválido ou anterior à MovementDate."; }
        if (Valor(g, "MovementEndTime") != "" && (!DateTime.TryParseExact(Valor(g, "MovementEndTime"), "yyyy-MM-dd'T'HH:mm:ss", Inv, DateTimeStyles.None, out var fim) || fim < inicio))
        { codigo = -7; return "MovementEndTime inválido ou anterior ao MovementStartTime."; }
        var linhas = g.Elements("Line").ToList();
        if (linhas.Count == 0) { codigo = -8; return "O documento não tem linhas."; }
        foreach (var l in linhas)
            if (Valor(l, "ProductDescription") == "" || Valor(l, "UnitOfMeasure") == ""
                || !decimal.TryParse(Valor(l, "Quantity"), NumberStyles.Number, Inv, out var q) || q <= 0
                || !decimal.TryParse(Valor(l, "UnitPrice"), NumberStyles.Number, Inv, out var p) || p < 0)
            { codigo = -8; return "Linha inválida: " + Valor(l, "ProductDescription"); }
        // the code AT gives a document is derived from issuer and number, so a re-send carries the same one
        atDocCodeID = (BitConverter.ToUInt64(SHA256.HashData(Encoding.UTF8.GetBytes(nif + "|" + numero))) % 900000000 + 100000000).ToString();
        if (Valor(g, "ATDocCodeID") != "" && Valor(g, "ATDocCodeID") != atDocCodeID) { codigo = -9; return "ATDocCodeID " + Valor(g, "ATDocCodeID") + " não pertence ao documento " + numero + "."; }
        return null;
    }

    static bool MoradaCompleta(XElement m) =>
        m != null && new[] { "Addressdetail", "City", "PostalCode", "Country" }.All(n => Valor(m, n) != "");

    static bool NifValido(string nif)
    {
        if (!Regex.IsMatch(nif ?? "", "^[0-9]{9}$")) return false;
        int soma = 0;
        for (int i = 0; i < 8; i++) soma += (nif[i] - '0') * (9 - i);
        int digito = 11 - soma % 11;
        return (digito >= 10 ? 0 : digito) == nif[8] - '0';
    }

    static string Valor(XElement e, XName n) => e.Element(n)?.Value.Trim() ?? "";

    static string Decifrar(byte[] chave, string base64)
    {
        using var aes = Aes.Create();
        aes.Key = chave;
        return Encoding.UTF8.GetString(aes.DecryptEcb(Convert.FromBase64String(base64), PaddingMode.PKCS7));
    }

    static string Envelope(XElement corpo) =>
        new XDocument(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "S", Soap), new XElement(Soap + "Body", corpo))).ToString();

    static string Fault(string mensagem) => Envelope(new XElement(Soap + "Fault",
        new XElement("faultcode", "S:Client"), new XElement("faultstring", mensagem), new XElement("detail", "AT stand-in")));
}
