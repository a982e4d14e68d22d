// Stand-in for AT's command-line client FACTEMICLI*.jar (SAF-T PT submission), as claSendDoc_AT.sendSAFT runs it:
//   java -jar FACTEMICLI*.jar -n nif/sub -p password -a YYYY -m MM -op validar|enviar -i saft.xml -v R01..R04 -o resposta.xml [-t]
// It checks the arguments and the file (well-formed, SAF-T PT namespace of version -v, year/month/NIF against the Header,
// invoice count against SalesInvoices) and writes AT's response XML: <response code="200"> with the totals (and, for
// enviar, the submission's id, name and date), or a <response> with <errors><error>. It submits nothing anywhere.
// The accepted users (nif/sub=password, as AT.dll is started with) are read from utilizadores-AT.txt beside the jar.
import java.io.File;
import java.nio.charset.StandardCharsets;
import java.nio.file.Files;
import java.security.MessageDigest;
import java.time.LocalDateTime;
import java.util.HashMap;
import java.util.Map;
import javax.xml.parsers.DocumentBuilderFactory;
import org.w3c.dom.Document;
import org.w3c.dom.Element;

public class FACTEMICLI {
    static final String NS = "urn:OECD:StandardAuditFile-Tax:PT_1.0%s_01";

    public static void main(String[] args) throws Exception {
        Map<String, String> a = new HashMap<>();
        for (int i = 0; i < args.length; i++) {
            if (args[i].equals("-t")) a.put("-t", "");
            else if (args[i].startsWith("-") && i + 1 < args.length) a.put(args[i], args[++i]);
        }
        if (!a.containsKey("-o")) { System.out.println("Falta o parametro -o"); return; }
        String resposta;
        try { resposta = processar(a); }
        catch (Exception e) { resposta = "<response code=\"400\"><errors><error>" + xml(e.getMessage()) + "</error></errors></response>"; }
        Files.write(new File(a.get("-o")).toPath(), ("<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + resposta).getBytes(StandardCharsets.UTF_8));
    }

    static String processar(Map<String, String> a) throws Exception {
        String op = a.getOrDefault("-op", "");
        if (!op.equals("validar") && !op.equals("enviar")) throw new Exception("Operacao -op invalida: " + op);
        if (!a.getOrDefault("-n", "").matches("[0-9]{9}(/[0-9]+)?")) throw new Exception("Utilizador -n invalido: " + a.get("-n"));
        if (a.getOrDefault("-p", "").isEmpty()) throw new Exception("Falta a senha -p");
        if (!a.get("-p").equals(utilizadores().get(a.get("-n")))) throw new Exception("Autenticacao falhou: utilizador ou senha invalidos.");
        if (!a.getOrDefault("-a", "").matches("[0-9]{4}") || !a.getOrDefault("-m", "").matches("0[1-9]|1[0-2]"))
            throw new Exception("Ano -a ou mes -m invalido: " + a.get("-a") + "/" + a.get("-m"));
        if (!a.getOrDefault("-v", "").matches("R0[1-4]")) throw new Exception("Versao -v invalida: " + a.get("-v"));
        File f = new File(a.getOrDefault("-i", ""));
        if (!f.isFile()) throw new Exception("Ficheiro -i nao encontrado: " + a.get("-i"));
        DocumentBuilderFactory dbf = DocumentBuilderFactory.newInstance();
        dbf.setNamespaceAware(true);
        Document d;
        try { d = dbf.newDocumentBuilder().parse(f); }
        catch (Exception e) { throw new Exception("O ficheiro nao e um XML valido: " + e.getMessage()); }
        String ns = String.format(NS, a.get("-v").substring(2));
        if (!ns.equals(d.getDocumentElement().getNamespaceURI()) || !"AuditFile".equals(d.getDocumentElement().getLocalName()))
            throw new Exception("O ficheiro nao e um SAF-T PT da versao " + a.get("-v") + " (" + d.getDocumentElement().getNamespaceURI() + ")");
        Element h = (Element) d.getElementsByTagNameNS(ns, "Header").item(0);
        if (h == null) throw new Exception("O ficheiro nao tem Header");
        String periodo = a.get("-a") + "-" + a.get("-m");
        if (!texto(h, ns, "FiscalYear").equals(a.get("-a")) || !texto(h, ns, "StartDate").startsWith(periodo) || !texto(h, ns, "EndDate").startsWith(periodo))
            throw new Exception("O periodo " + periodo + " nao corresponde ao Header (" + texto(h, ns, "FiscalYear") + ", " + texto(h, ns, "StartDate") + " a " + texto(h, ns, "EndDate") + ")");
        if (!a.get("-n").startsWith(texto(h, ns, "TaxRegistrationNumber")))
            throw new Exception("O NIF do ficheiro (" + texto(h, ns, "TaxRegistrationNumber") + ") nao corresponde ao utilizador " + a.get("-n"));
        Element si = (Element) d.getElementsByTagNameNS(ns, "SalesInvoices").item(0);
        int faturas = si == null ? 0 : si.getElementsByTagNameNS(ns, "Invoice").getLength();
        if (si != null && !texto(si, ns, "NumberOfEntries").equals(String.valueOf(faturas)))
            throw new Exception("NumberOfEntries (" + texto(si, ns, "NumberOfEntries") + ") diferente do numero de faturas (" + faturas + ")");
        StringBuilder r = new StringBuilder("<response code=\"200\">");
        r.append("<totalFaturas>").append(faturas).append("</totalFaturas>");
        r.append("<totalCreditos>").append(si == null ? "0" : texto(si, ns, "TotalCredit")).append("</totalCreditos>");
        r.append("<totalDebitos>").append(si == null ? "0" : texto(si, ns, "TotalDebit")).append("</totalDebitos>");
        if (a.containsKey("-t")) r.append("<warning>Modo de teste: ficheiro ").append(op.equals("enviar") ? "enviado" : "validado").append(" no ambiente de testes.</warning>");
        if (op.equals("enviar")) {
            byte[] hash = MessageDigest.getInstance("SHA-256").digest(Files.readAllBytes(f.toPath()));
            long id = 0;
            for (int i = 0; i < 6; i++) id = (id << 8) | (hash[i] & 0xff);
            r.append("<idFicheiro>").append(id % 900000000L + 100000000L).append("</idFicheiro>");
            r.append("<nomeFicheiro>").append(xml(f.getName())).append("</nomeFicheiro>");
            r.append("<createdDate>").append(LocalDateTime.now().withNano(0)).append("</createdDate>");
        }
        return r.append("</response>").toString();
    }

    static Map<String, String> utilizadores() throws Exception {
        File pasta = new File(FACTEMICLI.class.getProtectionDomain().getCodeSource().getLocation().toURI()).getParentFile();
        Map<String, String> u = new HashMap<>();
        for (String linha : Files.readAllLines(new File(pasta, "utilizadores-AT.txt").toPath()))
            if (linha.contains("=")) u.put(linha.substring(0, linha.indexOf('=')).trim(), linha.substring(linha.indexOf('=') + 1).trim());
        return u;
    }

    static String texto(Element e, String ns, String nome) {
        return e.getElementsByTagNameNS(ns, nome).getLength() == 0 ? "" : e.getElementsByTagNameNS(ns, nome).item(0).getTextContent().trim();
    }

    static String xml(String s) {
        return String.valueOf(s).replace("&", "&amp;").replace("<", "&lt;").replace(">", "&gt;");
    }
}
