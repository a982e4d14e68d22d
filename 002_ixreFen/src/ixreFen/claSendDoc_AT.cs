/*
 * Sends fiscal documents to the tax authority's services in two ways and records each attempt in
 * the company database. sendSAFT runs a Java jar twice, first to validate and then to submit a
 * SAF-T file, reads the XML the jar writes, and saves the outcome in a ctAtSaft row. SendDocumento
 * reads one invoice or transport document from SQL, builds a SOAP envelope whose WS-Security token
 * buildCredentials encrypts, posts it over HTTPS with an embedded client certificate, and parses
 * the reply. The parsed reply fills CodigoRetorno, MensagemRetorno, ATDocCodeID and ATDocNumero,
 * which setRetornoDBF then writes to a ctAtDoc row, so parsing must come before saving. The
 * encrypted credential fields are shared between buildCredentials and the envelope builders, which
 * is why every header builder calls buildCredentials before reading them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Data.SqlClient;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography;
using symeNex.Helpers;
using System.Xml;
using System.Data;
using System.Xml.Linq;
using System.Xml.Serialization;
using symeNex.Models;
using System.Reflection;
using ixreFen.Tabelas;

namespace ixreFen
{
    /// <summary>
    /// Keeps the company and application context for its whole life, plus result properties that
    /// each SendDocumento call overwrites. ATDocCodeID and ATDocNumero are only assigned by
    /// transport-document replies, so after an invoice reply they still hold whatever an earlier
    /// call on the same instance left there.
    /// </summary>
    public class claSendDoc_AT
    {
        /// <summary>
        /// Application context: its NameVersion and UtilizadorNome are copied into every ctAtSaft
        /// and ctAtDoc row this class saves.
        /// </summary>
        private AplicacaoBase _myApp;
        /// <summary>
        /// Company context: tax-authority username and password, NIF, name and address, working
        /// date, the modoexecucao switch (greater than zero selects test endpoints, certificate and
        /// jar flag), the pathat output folder and the SQL connection whose string every query here
        /// reuses.
        /// </summary>
        private EmpresaDatabase _myEmp;

        /// <summary>
        /// Base64 of the password encrypted with the per-envelope symmetric key; empty until
        /// buildCredentials runs and replaced on each run.
        /// </summary>
        private string _PassFinancasEncriptada;
        /// <summary>
        /// Base64 of the encrypted UTC creation timestamp, sent as the token's Created value; it is
        /// set together with the password field, so both belong to the same key.
        /// </summary>
        private string _DataCriacaoEncriptada;
        /// <summary>
        /// Base64 of the symmetric key encrypted with the authority's RSA public key, sent as the
        /// Nonce so the receiver can decrypt the other two fields.
        /// </summary>
        private string _ChaveSimetricaEncriptada;

        /// <summary>
        /// The assembly whose embedded resources hold the certificates and whose folder is searched
        /// for the jar; the constructor or sendSAFT can replace it when those files live elsewhere.
        /// </summary>
        private Assembly _assembly = Assembly.GetAssembly(typeof(claSendDoc_AT));

        /// <summary>
        /// -500 means no reply was parsed or the call failed at transport level;
        /// readSoapEnvelopeResponse resets it to -1 and then to the server's ReturnCode, and
        /// setRetornoDBF treats only 0 as success.
        /// </summary>
        public int CodigoRetorno { get; set; } = -500;
        /// <summary>
        /// Readable summary assembled from the reply, or the transport exception message when no
        /// reply body arrived.
        /// </summary>
        public string MensagemRetorno { get; set; } = "";
        /// <summary>
        /// Code the authority assigns to a transport document; on success setRetornoDBF stores it
        /// as the row's atreturnid.
        /// </summary>
        public string ATDocCodeID { get; set; } = "";
        /// <summary>
        /// Starts at construction time and is reset just after the request body is written, so it
        /// marks the moment of sending rather than of the reply.
        /// </summary>
        public DateTime ATDocCodeDt { get; set; } = DateTime.Now;
        /// <summary>
        /// Document number echoed back by the transport service; passed to the ctAtDoc row.
        /// </summary>
        public string ATDocNumero { get; set; } = "";
        /// <summary>
        /// Bare file name of the saved request envelope; writeSoapEnvelopeToFile puts it under
        /// pathat\eComunicacoes\&lt;four-digit year&gt;.
        /// </summary>
        public string EnvelopeFile { get; set; } = "";
        /// <summary>
        /// Bare file name of the saved reply, built from the same document key as EnvelopeFile with
        /// an _R suffix.
        /// </summary>
        public string ResponseFile { get; set; } = "";
        /// <summary>
        /// Composite format string whose {0} is the port; SendDocumento fills it with 400 or 401 in
        /// production and 700 or 701 in test mode.
        /// </summary>
        public string ATServicoUrl { get; set; } = "https://servicos.portaldasfinancas.gov.pt:{0}";   //endereço dos serviços da AT; {0} = porto

        /// <summary>
        /// The assembly argument is optional; without it certificates and the jar are looked up
        /// next to this class's own assembly.
        /// </summary>
        public claSendDoc_AT(AplicacaoBase myApp, EmpresaDatabase myEmp, Assembly assembly=null)
        {
            _myApp = myApp;
            _myEmp = myEmp;

            if (assembly != null) _assembly = assembly;
        }

        /// <summary>
        /// Validates and then submits a SAF-T file through the jar, recording success or failure in
        /// ctAtSaft. Every failure, including a missing file, jar or Java install and a non-200 jar
        /// reply, is logged in the catch block and then rethrown to the caller.
        /// </summary>
        public void sendSAFT(DateTime fileToSendDate, string fileToSend, string fileResposta, Assembly assembly = null)
        {
            if ( assembly != null ) { _assembly = assembly; }

            try
            {
                // Checked first so a wrong path fails before the jar or Java lookup and is logged
                // with a clear message.
                if (!File.Exists(fileToSend)) { throw new Exception("O ficheiro selecionado para envio não existe na localização indicada."); }
                // An old reply file is removed so the existence check after each jar run proves
                // the jar produced output in this run.
                if (File.Exists(fileResposta)) { File.Delete(fileResposta); }

                // Month and year of fileToSendDate, passed to the jar as the -m and -a arguments
                // of both runs.
                string mes = GlobalHelper.mes(fileToSendDate, 2);
                string ano = GlobalHelper.ano(fileToSendDate, 4);

                //GET .jar file
                FileInfo jarFile = FileHelper.GetNewestFile(Path.GetDirectoryName(_assembly.Location), "FACTEMICLI*.*");
                // GetNewestFile returns null when nothing in the assembly folder matches the
                // pattern, which is reported with both the pattern and the folder.
                if (jarFile == null) { throw new Exception(String.Format("Não foi possivel localizar {0}, na seguinte localização {1}", "FACTEMICLI*.*", Path.GetDirectoryName(_assembly.Location))); }

                //VALIDA ficheiro
                string param = " -jar " + GlobalHelper.aspas(jarFile.FullName) +
                                      " -n " + _myEmp.atusername.TrimEnd() +
                                      " -p " + _myEmp.atpassword +
                                      " -a " + ano +
                                      " -m " + mes +
                                      " -op validar" +
                                      " -i " + GlobalHelper.aspas(fileToSend) +
                                      " -v " + getSaftVersionFromFile(fileToSend) +
                                      " -o " + GlobalHelper.aspas(fileResposta);

                // Test mode adds -t so the jar talks to the test service; the same flag is added
                // again for the send run.
                if (_myEmp.modoexecucao > 0) { param += " -t"; }

                // Java is located once and reused for both runs; a null result means no
                // installation was found.
                FileInfo java = FileHelper.GetJavaInstallationPath();
                if (java == null) { throw new Exception("Não foi possivel localizar a instalação do JAVA. Deverá corrigir a situação ou contate o suporte técnico."); }

                // Runs synchronously, so the reply file must exist once the call returns; its
                // absence means the jar produced nothing.
                SystemHelper.ExecuteCommandSync(java.FullName, param);
                if (!File.Exists(fileResposta)) { throw new Exception("Não foi obtida resposta da tentativa de validação. Contate o suporte técnico."); }

                // The jar's XML reply is mapped onto the response type, whose code field carries
                // an HTTP-like status.
                jarResposta.response resposta = XmlHelper.DeserializeFromFile<jarResposta.response>(fileResposta);

                // Anything but 200 is a rejection; the first item is then cast to errorType and
                // its first error text becomes the exception message, which the catch block stores
                // in observ.
                if (GlobalHelper.toInt(resposta.code) != 200)
                {
                    jarResposta.errorType erro = (jarResposta.errorType)resposta.Items[0];
                    throw new Exception("A validação do ficheiro (" + Path.GetFileName(fileToSend) + ") devolveu o seguinte erro: \n\n" + erro.error[0]);
                }
                // Removed so the send run's reply cannot be confused with the validation reply.
                File.Delete(fileResposta);

                //ENVIAR ficheiro
                param = " -jar " + GlobalHelper.aspas(jarFile.FullName) +
                                      " -n " + _myEmp.atusername.TrimEnd() +
                                      " -p " + _myEmp.atpassword +
                                      " -a " + ano +
                                      " -m " + mes +
                                      " -op enviar" +
                                      " -i " + GlobalHelper.aspas(fileToSend) +
                                      " -v " + getSaftVersionFromFile(fileToSend) +
                                      " -o " + GlobalHelper.aspas(fileResposta);

                if (_myEmp.modoexecucao > 0) { param += " -t"; }

                // Same jar and arguments except -op enviar, so the file is only submitted after it
                // validated.
                SystemHelper.ExecuteCommandSync(java.FullName, param);
                // A missing reply after the send run is treated as failure and logged by the catch
                // block.
                if (!File.Exists(fileResposta)) { throw new Exception("Não foi obtida resposta da tentativa de envio. Contate o suporte técnico."); }

                // Reuses the validation variable; the earlier reply is no longer needed.
                resposta = XmlHelper.DeserializeFromFile<jarResposta.response>(fileResposta);
                // Same rejection handling as after validation, with a message naming the send
                // step.
                if (GlobalHelper.toInt(resposta.code) != 200)
                {
                    jarResposta.errorType erro = (jarResposta.errorType)resposta.Items[0];
                    throw new Exception("O tentativa de envio do ficheiro (" + Path.GetFileName(fileToSend) + ") devolveu o seguinte erro: \n\n" + erro.error[0]);
                }

                // Joins each returned element name with its value, one per line, for example
                // "name:  value\n"; it indexes ItemsElementName and Items with the same i, so both
                // arrays must have the same length.
                string observ = "";
                for (int i = 0; i<resposta.Items.Length; i++)
                {
                    observ = observ + resposta.ItemsElementName[i].ToString() + ":  " + resposta.Items[i].ToString() + "\n";
                }

                // Loads the existing row for this file path if there is one; IsNew tells whether a
                // new row has to be filled in.
                ctAtSaft atSaft = new ctAtSaft(_myEmp.SqlConnectionTransaction, fileToSend);
                // A new row gets application, date, file, user and SAF-T version; an existing row
                // only has its send fields refreshed, so its original creation data is kept.
                if (atSaft.IsNew)
                {
                    atSaft.aplicacao = _myApp.NameVersion;
                    atSaft.data = _myEmp.DataTrabalho;
                    atSaft.ficheiro = fileToSend;
                    atSaft.utilizador = _myApp.UtilizadorNome;
                    // Version label is the jar's version code with a prefix, for example R04
                    // becomes SAFT-PT_R04; an unrecognised namespace yields just the prefix.
                    atSaft.versao = "SAFT-PT_" + getSaftVersionFromFile(fileToSend);
                    atSaft.atenviotipo = "A";
                    atSaft.atreturndt = _myEmp.DataTrabalho;   //resposta imediata
                    // An empty return id marks success; the catch block writes -1 in the same
                    // field for a failure.
                    atSaft.atreturnid = "";
                }
                else
                {
                    atSaft.atenviotipo = "A";
                    atSaft.atreturndt = _myEmp.DataTrabalho;   //resposta imediata
                    atSaft.atreturnid = "";
                }
                // observ keeps the success text plus the jar's returned fields for later display.
                atSaft.observ = "Ficheiro enviado com SUCESSO. " + observ;
                atSaft.Save(_myEmp.SqlConnectionTransaction,true,true);
            }
            catch (Exception ex)
            {
                // The failure path writes the same kind of row as the success path, with return id
                // -1 and the exception message, so every attempt leaves a record.
                ctAtSaft atSaft = new ctAtSaft(_myEmp.SqlConnectionTransaction, fileToSend);
                if (atSaft.IsNew)
                {
                    atSaft.aplicacao = _myApp.NameVersion;
                    atSaft.data = _myEmp.DataTrabalho;
                    atSaft.ficheiro = fileToSend;
                    atSaft.utilizador = _myApp.UtilizadorNome;
                    atSaft.versao = "SAFT-PT_" + getSaftVersionFromFile(fileToSend);
                    atSaft.atenviotipo = "A";
                    atSaft.atreturndt = _myEmp.DataTrabalho;   //resposta imediata
                    atSaft.atreturnid = "-1";
                }
                else
                {
                    atSaft.atenviotipo = "A";
                    atSaft.atreturndt = _myEmp.DataTrabalho;   //resposta imediata
                    atSaft.atreturnid = "-1";
                }
                atSaft.observ = ex.Message;
                atSaft.Save(_myEmp.SqlConnectionTransaction, true, true);
                // A bare throw keeps the original exception and stack trace for the caller after
                // logging.
                throw;
            }
        }

        /// <summary>
        /// Builds, sends and records one document identified by its id and date; the date picks the
        /// year-prefixed tables and the output folder. Exceptions from building the envelope
        /// propagate before any network call; network failures are absorbed into CodigoRetorno and
        /// MensagemRetorno, and the result is always written to the database at the end.
        /// </summary>
        public void SendDocumento(DateTime docData, int docID)
        {
            Uri uri;
            string uriPass = "";

            // In production mode the client-certificate password is decrypted from constants with
            // CryptografiaHelper; test mode uses a fixed password instead.
            if (_myEmp.modoexecucao <= 0) uriPass = CryptografiaHelper.StringDecrypt("<ENCRYPTED_CERTIFICATE_PASSWORD>", Encoding.Unicode, "<DECRYPTION_KEY>");
            if (_myEmp.modoexecucao > 0)
            {
                uriPass = "TESTEwebservice";
            }

            string fullResponse = "";

            // Initial value only; getSoapEnvelope overwrites it by ref with sdoctype plus the
            // document number, for example FT, series A and number 15 give "FT A/15" and then
            // "SIFT_A_15".
            string docTypeAndNum = "SI";
            // Throws if the document is missing, filtered out or of another type, so nothing is
            // sent or recorded in that case.
            string oRequest = getSoapEnvelope(docData, docID, ref docTypeAndNum);
            // The envelope is saved only when a document key came back, giving for example
            // SIFT_A_15_E.xml.
            if (!string.IsNullOrWhiteSpace(docTypeAndNum))
            {
                EnvelopeFile = docTypeAndNum + "_E.xml";
                writeSoapEnvelopeToFile(docData, oRequest, EnvelopeFile);
            }

            string soapAction;
            // The first two characters of the key choose the service: SI goes to the invoice
            // service and MG to the transport-document service, each with its own SOAPAction and
            // its own test and production port.
            if (GlobalHelper.left(docTypeAndNum, 2) == "SI")
            {
                if (_myEmp.modoexecucao > 0)
                {
                    uri = new Uri(string.Format(ATServicoUrl, 700) + "/fews/faturas");
                }
                else
                {
                    uri = new Uri(string.Format(ATServicoUrl, 400) + "/fews/faturas");
                }
                soapAction = "http://servicos.portaldasfinancas.gov.pt/faturas/RegisterInvoice";
            }
            else if (GlobalHelper.left(docTypeAndNum, 2) == "MG")
            {
                if (_myEmp.modoexecucao > 0)
                {
                    uri = new Uri(string.Format(ATServicoUrl, 701) + "/sgdtws/documentosTransporte");
                }
                else
                {
                    uri = new Uri(string.Format(ATServicoUrl, 401) + "/sgdtws/documentosTransporte");
                }
                soapAction = "https://servicos.portaldasfinancas.gov.pt/sgdtws/documentosTransporte/";
            }
            else
            {
                // Only reached if the key starts with neither prefix, which getSoapEnvelope
                // already prevents by throwing for other types.
                throw new Exception("O documento " + GlobalHelper.toString(docID) + " não existe ou não se enquandra nos parametros de envio.");
            }

            try
            {
                // HttpWebRequest is used directly because the envelope is hand-built XML and the
                // client certificate has to be attached.
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(uri);
                // The SOAPAction header has to match the service chosen above, or the server
                // cannot route the call.
                webRequest.Headers.Add("SOAPAction", soapAction);

                Stream myStream;
                if (_myEmp.modoexecucao > 0)
                {
                    // Test mode loads the test certificate; production loads the company
                    // certificate, both from embedded resources.
                    myStream = EmbeddedResourcesHelper.getResourceStream(_assembly, "Certificados.TesteWebService.pfx");
                }
                else
                {
                    myStream = EmbeddedResourcesHelper.getResourceStream(_assembly, "Certificados.123456789.pfx");
                }
                // The whole resource is copied into memory because the certificate constructor
                // takes a byte array.
                byte[] data = new byte[myStream.Length];
                myStream.Read(data, 0, data.Length);

                // The password chosen above must match the selected resource, or this constructor
                // throws and the exception leaves SendDocumento, since only WebException is caught
                // below.
                X509Certificate2 cert = new X509Certificate2(data, uriPass);
                webRequest.ClientCertificates.Add(cert);

                webRequest.Method = "POST";
                webRequest.ContentType = "text/xml; charset=utf-8";
                webRequest.Accept = "text/xml";

                // ContentLength must be the UTF-8 byte count, not the string length; a name
                // containing ç or ã takes two bytes per such character, so using Length would cut
                // the body short.
                Byte[] requestBytes = Encoding.UTF8.GetBytes(oRequest);
                webRequest.ContentLength = requestBytes.Length;
                Stream requestStream = webRequest.GetRequestStream();
                requestStream.Write(requestBytes, 0, requestBytes.Length);
                // The request stream is closed before GetResponse so the body is complete when the
                // reply is awaited.
                requestStream.Close();

                // Set after the body is written and before the reply is read, so a request that
                // gets no reply still carries its send time.
                this.ATDocCodeDt = DateTime.Now;

                // A non-success HTTP status makes this throw WebException, handled below.
                HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse();
                Stream responseStream = webResponse.GetResponseStream();
                StreamReader responseReader = new StreamReader(responseStream);
                fullResponse = responseReader.ReadToEnd();
                responseReader.Close();
                responseStream.Close();
                // The reader, stream and response are closed in that order to release the
                // connection.
                webResponse.Close();
            }
            catch (WebException e)
            {
                // ProtocolError means the server answered with an error status but still sent a
                // body, such as a SOAP Fault, which is read so it can be parsed like a normal
                // reply.
                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    //Erro;
                    fullResponse = new StreamReader(e.Response.GetResponseStream()).ReadToEnd();
                }
                else
                {
                    //Erro;
                    CodigoRetorno = -500;
                    // Timeouts, DNS or TLS failures leave fullResponse empty, so parsing below is
                    // skipped and CodigoRetorno keeps -500 with this message.
                    MensagemRetorno = e.Message;
                }
            }

            // Response file name shares the document key with the envelope, for example
            // SIFT_A_15_R.xml.
            ResponseFile = docTypeAndNum + "_R.xml";
            // Parsing comes before saving because setRetornoDBF reads the fields it fills; if the
            // reply text cannot be parsed this throws, and then neither the response file nor the
            // database row is written.
            readSoapEnvelopeResponse(fullResponse);
            // An empty response is skipped inside writeSoapEnvelopeToFile, so failed transports
            // leave no response file.
            writeSoapEnvelopeToFile(docData, fullResponse, ResponseFile);
            // Records the outcome of this attempt whether it succeeded or not.
            setRetornoDBF(docData, docID);
        }

        /// <summary>
        /// Saves one ctAtDoc row from the result properties. With CodigoRetorno 0 it stores status
        /// P, ATDocCodeID as the return id and an empty message; otherwise it stores an empty
        /// status, the code as text (for example "-500") and MensagemRetorno. getATDocCodeID later
        /// only accepts rows whose return id starts with a positive number or that link to a SAF-T
        /// row, so a "-500" row is never reused as a previous code.
        /// </summary>
        private void setRetornoDBF(DateTime docData, int docID)
        {
            try
            {
                ctAtDoc atDoc = new ctAtDoc(
                        _myEmp.DataTrabalho,
                        docData,
                        docID,
                        this.ATDocNumero,
                        GlobalHelper.toInt(CodigoRetorno) == 0 ? "P" : "",
                        0,
                        this.ATDocCodeDt,
                        GlobalHelper.toInt(CodigoRetorno) == 0 ? this.ATDocCodeID : GlobalHelper.toString(CodigoRetorno),
                        _myApp.UtilizadorNome,
                        _myApp.NameVersion,
                        GlobalHelper.toInt(CodigoRetorno) == 0 ? "" : MensagemRetorno);
                atDoc.Save(_myEmp.SqlConnectionTransaction, true, true);
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Reads the document header and returns the full SOAP envelope, setting docTypeAndNum to
        /// the service prefix plus a file-safe document number. It uses its own connection built
        /// from the transaction's connection string, closed in finally, so the reader never shares
        /// the transaction connection.
        /// </summary>
        private string getSoapEnvelope(DateTime docData, int docID,ref string docTypeAndNum)
        {
            string serializationHeader = string.Empty;
            string myDocTypeNumber = string.Empty;
            string cmd;
            SqlConnection cnSelect = null;
            try
            {
                cnSelect = new SqlConnection(_myEmp.SqlConnectionTransaction.ConnectionString);
                cnSelect.Open();
                cmd = "SELECT T1.[id],T1.[documento],T1.[numero],T1.[serie],T1.[data],T1.[desig],T1.[abrev],T1.[forcli],T1.[forclinipc],T1.[forclinome],T1.[forclimor1],T1.[forclimor2],T1.[forclipost],T1.[forcliloc],T1.[pais],T1.[dtcarga],T1.[cargarua],T1.[cargaporta],T1.[cargamora],T1.[lcarga],T1.[cargacodp],T1.[cargadist],T1.[cargapais],T1.[dtdescarga],T1.[dcargarua],T1.[dcargaporta],T1.[dcargamora],T1.[ldescarga],T1.[dcargacodp],T1.[dcargadist],T1.[dcargapais],T1.[mexp],T1.[tipo],T1.[docref],[docrefdt],T1.[totimp],T1.[totliq],T1.[total],T1.[util],T1.[docsituacao],T1.[anulado],T1.[anuldata],T1.[anulmot],T1.[anuluser],T1.[hash],T1.[hashcontrol],T2.[classe],T2.[ntc],T2.[seriedocori],T3.[sdoctype],T3.[invoicetype],T5.[abrev] as Moeda "
                     + "FROM [" + GlobalHelper.ano(docData, 2) + "doccab] T1 "
                     + "LEFT JOIN [documentos] T2 ON (T2.[ano]='" + GlobalHelper.ano(docData, 2) + "' AND T2.[documento]=T1.[documento]) "
                     + "LEFT JOIN [docsaft] T3 ON (T3.[invoicetype]=T2.[classe]) "
                     + "LEFT JOIN [moedas] T5 ON (T5.[ano]='" + GlobalHelper.ano(docData, 2) + "' AND T5.[moeda]=T1.[moeda]) "
                     + "WHERE T1.[id]=" + GlobalHelper.toString(docID) + " AND T2.[classe]<>'I' AND T3.[saft]>0 "
                     + "ORDER BY T1.[documento],T1.[serie],T1.[numero]";

                SqlCommand cmdSelectDoc = new SqlCommand(cmd, cnSelect);
                SqlDataReader lDataSet = null;
                lDataSet = cmdSelectDoc.ExecuteReader();
                if (!lDataSet.HasRows)
                {
                    // No row means the id does not exist or was filtered out; the caller gets this
                    // exception before any network call.
                    throw new Exception("O documento " + GlobalHelper.plicas(GlobalHelper.toString(docID)) + " não existe ou não se enquandra nos parametros de envio.");
                }
                // Only the first row is used; the id filter is expected to match one header.
                lDataSet.Read();

                // sdoctype decides which envelope is built: SI for sales documents, MG for
                // goods-movement documents.
                docTypeAndNum = GlobalHelper.toString(lDataSet["sdoctype"]);
                // Document number as documento, space, serie, slash, numero, for example "FT
                // A/15".
                myDocTypeNumber = GlobalHelper.toString(lDataSet["documento"]) + " " + GlobalHelper.toString(lDataSet["serie"]) + "/" + GlobalHelper.toString(lDataSet["numero"]);

                // Looked up for both types but only the transport envelope uses it; empty when no
                // earlier accepted send exists.
                string AtDocCodeID = getATDocCodeID(docData, GlobalHelper.toInt(lDataSet["id"]));

                if (docTypeAndNum == "SI")
                {
                    serializationHeader += "<S:Body>";
                    serializationHeader += "<ns2:RegisterInvoiceElem xmlns:ns2=\"http://servicos.portaldasfinancas.gov.pt/faturas/\">";
                    serializationHeader += "<TaxRegistrationNumber>" + _myEmp.nif + "</TaxRegistrationNumber>";
                    serializationHeader += "<ns2:InvoiceNo>" + myDocTypeNumber + "</ns2:InvoiceNo>";
                    serializationHeader += "<ns2:InvoiceDate>" + GlobalHelper.toDateString(GlobalHelper.toDateTime(lDataSet["data"]),"yyyy-MM-dd") + "</ns2:InvoiceDate>";
                    serializationHeader += "<ns2:InvoiceType>" + GlobalHelper.toString(lDataSet["invoicetype"]) + "</ns2:InvoiceType>";
                    serializationHeader += "<ns2:InvoiceStatus>" + GlobalHelper.toString(lDataSet["docsituacao"]) + "</ns2:InvoiceStatus>";

                    // A missing customer NIF falls back to the generic consumer number. A PT
                    // country part sends only the number in CustomerTaxID; any other country sends
                    // number and country in InternationalCustomerTaxID.
                    if (NIFHelper.NifPais(GlobalHelper.toString(lDataSet["forclinipc"], "PT999999990"), "PT") == "PT")
                    {
                        serializationHeader += "<CustomerTaxID>" + NIFHelper.NifNumero(GlobalHelper.toString(lDataSet["forclinipc"], "PT999999990")) + "</CustomerTaxID>";
                    }
                    else
                    {
                        serializationHeader += "<InternationalCustomerTaxID>";
                        serializationHeader += "<TaxIDNumber>" + NIFHelper.NifNumero(GlobalHelper.toString(lDataSet["forclinipc"])) + "</TaxIDNumber>";
                        serializationHeader += "<TaxIDCountry>" + NIFHelper.NifPais(GlobalHelper.toString(lDataSet["forclinipc"]), "PT") + "</TaxIDCountry>";
                        serializationHeader += "</InternationalCustomerTaxID>";
                    }

                    // ntc from the document type decides whether the grouped lines are sent as
                    // DebitAmount or CreditAmount.
                    serializationHeader += getSoapEnvelopeDocLines_FT(docData, docID, (bool)lDataSet["ntc"]);
                    serializationHeader += "<DocumentTotals>";
                    // Amounts are formatted with en-US culture so the decimal separator is a
                    // point, for example 12,30 becomes 12.30 whatever the machine's culture.
                    serializationHeader += "<ns2:TaxPayable>" + GlobalHelper.toString(lDataSet["totimp"], new System.Globalization.CultureInfo("en-US")) + "</ns2:TaxPayable>";
                    serializationHeader += "<ns2:NetTotal>" + GlobalHelper.toString(lDataSet["totliq"], new System.Globalization.CultureInfo("en-US")) + "</ns2:NetTotal>";
                    serializationHeader += "<ns2:GrossTotal>" + GlobalHelper.toString(lDataSet["total"], new System.Globalization.CultureInfo("en-US")) + "</ns2:GrossTotal>";
                    serializationHeader += "</DocumentTotals>";
                    serializationHeader += "</ns2:RegisterInvoiceElem>";
                    serializationHeader += "</S:Body>";

                    // The built body replaces the empty <S:Body/> in the header, so that
                    // placeholder text must match getSoapEnvelopeHeader_FT exactly; the header
                    // call also renews the credentials.
                    serializationHeader = getSoapEnvelopeHeader_FT().Replace("<S:Body/>",serializationHeader);
                    // Spaces and slashes become underscores so the key can be used in file names,
                    // for example "FT A/15" becomes SIFT_A_15.
                    docTypeAndNum = docTypeAndNum + myDocTypeNumber.Replace(" ", "_").Replace("/", "_");
                }
                else if (docTypeAndNum == "MG")
                {
                    serializationHeader += "<soapenv:Body>";
                    serializationHeader += "<ns2:envioDocumentoTransporteRequestElem xmlns:ns2=\"https://servicos.portaldasfinancas.gov.pt/sgdtws/documentosTransporte/\">";

                    // Only the number part of the company NIF is sent here, whereas the invoice
                    // branch sends the stored NIF unchanged.
                    serializationHeader += "<TaxRegistrationNumber>" + NIFHelper.NifNumero(_myEmp.nif) + "</TaxRegistrationNumber>";
                    // Names and street text go through SecurityElement.Escape so characters such
                    // as & or < do not break the hand-built XML.
                    serializationHeader += "<CompanyName>" + System.Security.SecurityElement.Escape(_myEmp.nome.Trim()) + "</CompanyName>";
                    serializationHeader += "<CompanyAddress>";
                    // The door number is appended to the street through GlobalHelper.prefixo with
                    // ", " as the separator.
                    serializationHeader += "<Addressdetail>" + System.Security.SecurityElement.Escape(_myEmp.rua.Trim() + GlobalHelper.prefixo(_myEmp.porta, ", ")) + "</Addressdetail>";
                    serializationHeader += "<City>" + _myEmp.localidade.Trim() + "</City>";
                    serializationHeader += "<PostalCode>" + _myEmp.codpostal.Trim() + "</PostalCode>";
                    serializationHeader += "<Country>" + _myEmp.pais + "</Country>";
                    serializationHeader += "</CompanyAddress>";

                    // When seriedocori is M the number and date come from the referenced document
                    // in docref and docrefdt, and ATDocCodeID is always written even if empty;
                    // otherwise the document's own number and date are used and ATDocCodeID is
                    // only written when an earlier code exists.
                    if (GlobalHelper.toString(lDataSet["seriedocori"]) == "M")
                    {
                        serializationHeader += "<DocumentNumber>" + GlobalHelper.toString(lDataSet["docref"]) + "</DocumentNumber>";
                        serializationHeader += "<ATDocCodeID>" + AtDocCodeID + "</ATDocCodeID>";
                        serializationHeader += "<MovementStatus>" + GlobalHelper.toString(lDataSet["docsituacao"], "N") + "</MovementStatus>";
                        serializationHeader += "<MovementDate>" + GlobalHelper.toDateString(GlobalHelper.toDateTime(lDataSet["docrefdt"]), "yyyy-MM-dd") + "</MovementDate>";
                    }
                    else
                    {
                        serializationHeader += "<DocumentNumber>" + myDocTypeNumber + "</DocumentNumber>";
                        if (!string.IsNullOrEmpty(AtDocCodeID))
                        {
                            serializationHeader += "<ATDocCodeID>" + AtDocCodeID + "</ATDocCodeID>";
                        }

                        serializationHeader += "<MovementStatus>" + GlobalHelper.toString(lDataSet["docsituacao"], "N") + "</MovementStatus>";
                        serializationHeader += "<MovementDate>" + GlobalHelper.toDateString(GlobalHelper.toDateTime(lDataSet["data"]), "yyyy-MM-dd") + "</MovementDate>";
                    }

                    serializationHeader += "<MovementType>" + GlobalHelper.toString(lDataSet["invoicetype"]) + "</MovementType>";
                    // The entity kind in tipo decides the tag: S or T send the customer NIF, E
                    // sends the supplier NIF, and any other value stops the envelope with an
                    // exception.
                    if (GlobalHelper.toString(lDataSet["tipo"]) == "S" || GlobalHelper.toString(lDataSet["tipo"]) == "T")
                    {
                        serializationHeader += "<CustomerTaxID>" + NIFHelper.NifNumero(GlobalHelper.toString(lDataSet["forclinipc"], "PT999999990")) + "</CustomerTaxID>";
                    }
                    else if (GlobalHelper.toString(lDataSet["tipo"]) == "E")
                    {
                        serializationHeader += "<SupplierTaxID>" + NIFHelper.NifNumero(GlobalHelper.toString(lDataSet["forclinipc"], "PT999999990")) + "</SupplierTaxID>";
                    }
                    else
                    {
                        throw new Exception("Entidade não válida para envio de documento");
                    }

                    // AddressTo is only written when the unloading fields joined together, postal
                    // code without spaces, are not empty, so a document with no destination omits
                    // the whole element.
                    if (!string.IsNullOrEmpty(GlobalHelper.toString(lDataSet["dcargarua"])
                                            + GlobalHelper.toString(lDataSet["dcargaporta"])
                                            + GlobalHelper.toString(lDataSet["ldescarga"])
                                            + GlobalHelper.toString(lDataSet["dcargacodp"]).Replace(" ", "")
                                            + GlobalHelper.toString(lDataSet["dcargapais"])))
                    {
                        serializationHeader += "<AddressTo>";
                        serializationHeader += "<Addressdetail>" + System.Security.SecurityElement.Escape(GlobalHelper.toString(lDataSet["dcargarua"]) + (string.IsNullOrEmpty(GlobalHelper.toString(lDataSet["dcargaporta"])) ? "" : ", " + GlobalHelper.toString(lDataSet["dcargaporta"]))) + "</Addressdetail>";
                        serializationHeader += "<City>" + GlobalHelper.toString(lDataSet["ldescarga"]) + "</City>";
                        // Spaces are removed from postal codes here and in AddressFrom, for
                        // example "1000 100" becomes "1000100".
                        serializationHeader += "<PostalCode>" + GlobalHelper.toString(lDataSet["dcargacodp"]).Replace(" ", "") + "</PostalCode>";
                        serializationHeader += "<Country>" + GlobalHelper.toString(lDataSet["dcargapais"]) + "</Country>";
                        serializationHeader += "</AddressTo>";
                    }

                    // AddressFrom is always written, built from the loading fields the same way as
                    // AddressTo.
                    serializationHeader += "<AddressFrom>";
                    serializationHeader += "<Addressdetail>" + System.Security.SecurityElement.Escape(GlobalHelper.toString(lDataSet["cargarua"]) + (string.IsNullOrEmpty(GlobalHelper.toString(lDataSet["cargaporta"])) ? "" : ", " + GlobalHelper.toString(lDataSet["cargaporta"]))) + "</Addressdetail>";
                    serializationHeader += "<City>" + GlobalHelper.toString(lDataSet["lcarga"]) + "</City>";
                    serializationHeader += "<PostalCode>" + GlobalHelper.toString(lDataSet["cargacodp"]).Replace(" ", "") + "</PostalCode>";
                    serializationHeader += "<Country>" + GlobalHelper.toString(lDataSet["cargapais"]) + "</Country>";
                    serializationHeader += "</AddressFrom>";

                    // Unloading and loading times use the yyyy-MM-ddTHH:mm:ss layout; the end time
                    // is written before the start time.
                    serializationHeader += "<MovementEndTime>" + GlobalHelper.toDBDateTimeString(GlobalHelper.toDateTime(lDataSet["dtdescarga"]), "yyyy-MM-ddTHH:mm:ss") + "</MovementEndTime>";
                    serializationHeader += "<MovementStartTime>" + GlobalHelper.toDBDateTimeString(GlobalHelper.toDateTime(lDataSet["dtcarga"]), "yyyy-MM-ddTHH:mm:ss") + "</MovementStartTime>";
                    serializationHeader += "<VehicleID>" + GlobalHelper.toString(lDataSet["mexp"], 20) + "</VehicleID>";

                    // Lines come from a second query on the year's line table for the same
                    // document id.
                    serializationHeader += getSoapEnvelopeDocLines_DT(docData, docID);
                    serializationHeader += "</ns2:envioDocumentoTransporteRequestElem>";
                    serializationHeader += "</soapenv:Body>";

                    // Same placeholder substitution as the invoice branch, this time on
                    // <soapenv:Body/> from the transport header.
                    serializationHeader = getSoapEnvelopeHeader_DT().Replace("<soapenv:Body/>", serializationHeader);

                    docTypeAndNum = docTypeAndNum + myDocTypeNumber.Replace(" ", "_").Replace("/", "_");
                }
                else
                {
                    // Any other sdoctype is rejected, which keeps SendDocumento's own else branch
                    // from being reached.
                    throw new Exception("O documento " + GlobalHelper.plicas(GlobalHelper.toString(docID)) + " não é um documento de venda ou de movimentação de bens.");
                }
            }
            catch (Exception) { throw; }
            finally
            {
                // The connection is closed whether the build succeeded or threw; closing it also
                // ends the open reader.
                if (cnSelect != null) cnSelect.Close();
            }
            return serializationHeader;
        }

        /// <summary>
        /// Returns the invoice-service envelope with an empty &lt;S:Body/&gt; that getSoapEnvelope
        /// replaces. buildCredentials runs on each call, so every envelope carries a new key, nonce
        /// and timestamp.
        /// </summary>
        private string getSoapEnvelopeHeader_FT()
        {
            //BuilCredentials;
            buildCredentials();

            string serializationHeader = string.Empty;
            try
            {
                serializationHeader += "<?xml version='1.0' encoding='utf-8' standalone='no'?>";
                serializationHeader += "<S:Envelope xmlns:S=\"http://schemas.xmlsoap.org/soap/envelope/\">";
                serializationHeader += "<S:Header>";
                serializationHeader += "<wss:Security xmlns:wss=\"http://schemas.xmlsoap.org/ws/2002/12/secext\">";
                serializationHeader += "<wss:UsernameToken>";
                // The username goes in clear; the password and timestamp go as ciphertext from
                // buildCredentials.
                serializationHeader += "<wss:Username>" + _myEmp.atusername + "</wss:Username>";
                serializationHeader += "<wss:Password>" + _PassFinancasEncriptada + "</wss:Password>";
                serializationHeader += "<wss:Nonce>" + _ChaveSimetricaEncriptada + "</wss:Nonce>";
                serializationHeader += "<wss:Created>" + _DataCriacaoEncriptada + "</wss:Created>";
                serializationHeader += "</wss:UsernameToken>";
                serializationHeader += "</wss:Security>";
                serializationHeader += "</S:Header>";
                // Placeholder body; its exact text is what getSoapEnvelope searches for.
                serializationHeader += "<S:Body/>";
                serializationHeader += "</S:Envelope>";
            }
            catch (Exception)
            {
                throw;
            }
            return serializationHeader;
        }

        /// <summary>
        /// Returns the invoice lines grouped by tax, one &lt;Line&gt; per distinct combination of
        /// tax type, country-region, tax code, rate and exemption reason, with liquido summed. For
        /// example three lines at 23% and one at 6% give two &lt;Line&gt; elements.
        /// </summary>
        private string getSoapEnvelopeDocLines_FT(DateTime docData, int docID, bool ntc)
        {
            string cmd="";
            string serializationDocLines = string.Empty;
            SqlConnection cnSelect = null;
            try
            {
                cnSelect = new SqlConnection(_myEmp.SqlConnectionTransaction.ConnectionString);
                cnSelect.Open();
                // The country-region is the country alone when the region is empty, otherwise
                // country and region joined with a hyphen, for example PT and AC give PT-AC. Tax
                // data is joined on the first two and last two characters of the line's cliva
                // code; lines whose article starts with * or whose line type starts with C are
                // left out.
                cmd = "SELECT T2.[tipoimposto],(CASE T2.[taxaregion] WHEN '' THEN T2.[taxapais] ELSE T2.[taxapais]+'-'+T2.[taxaregion] END) as TaxCountryRegion,T2.[taxacode],T1.[ivatx],T2.[taxaimotivo],SUM(T1.[liquido]) as Liquido "
                     + "FROM [" + GlobalHelper.ano(docData, 2) + "doclin] T1 "
                     + "LEFT JOIN [cliva] T2 ON (T2.[ano]='" + GlobalHelper.ano(docData, 2) + "' AND LEFT(T1.[cliva],2)=T2.[artigo] AND RIGHT(T1.[cliva],2)=T2.[forcli]) "
                     + "WHERE T1.[docid]=" + GlobalHelper.toString(docID) + " AND LEFT(T1.[artigo],1)<>'*' AND LEFT(T1.[linhatipo],1)<>'C' "
                     + "GROUP BY T2.[tipoimposto], (CASE T2.[taxaregion] WHEN '' THEN T2.[taxapais] ELSE T2.[taxapais]+'-'+T2.[taxaregion] END), T2.[taxacode], T1.[ivatx], T2.[taxaimotivo] "
                     + "ORDER BY T1.[ivatx]";

                SqlCommand cmdSelectDoc = new SqlCommand(cmd, cnSelect);
                SqlDataReader lDataSet = null;
                lDataSet = cmdSelectDoc.ExecuteReader();
                if (!lDataSet.HasRows)
                {
                    // A document with no qualifying lines is refused, since the service needs at
                    // least one line.
                    throw new Exception("O documento " + GlobalHelper.plicas(GlobalHelper.toString(docID)) + " não tem linhas, Contacte o Suporte técnico.");
                }

                while (lDataSet.Read())
                {
                    serializationDocLines += "<Line>";
                    // ntc true writes the summed amount as DebitAmount, otherwise as CreditAmount.
                    if (ntc)
                    {
                        serializationDocLines += "<ns2:DebitAmount>" + GlobalHelper.toString(lDataSet["liquido"], new System.Globalization.CultureInfo("en-US")) + "</ns2:DebitAmount>";
                    }
                    else
                    {
                        serializationDocLines += "<ns2:CreditAmount>" + GlobalHelper.toString(lDataSet["liquido"], new System.Globalization.CultureInfo("en-US")) + "</ns2:CreditAmount>";
                    }
                    serializationDocLines += "<ns2:Tax>";
                    serializationDocLines += "<ns2:TaxType>" + GlobalHelper.toString(lDataSet["tipoimposto"]) + "</ns2:TaxType>";
                    serializationDocLines += "<ns2:TaxCountryRegion>" + GlobalHelper.toString(lDataSet["TaxCountryRegion"]) + "</ns2:TaxCountryRegion>";
                    // The rate is formatted with en-US culture, like every amount in the envelope.
                    serializationDocLines += "<ns2:TaxPercentage>" + GlobalHelper.toString(lDataSet["ivatx"], new System.Globalization.CultureInfo("en-US")) + "</ns2:TaxPercentage>";
                    serializationDocLines += "</ns2:Tax>";
                    // The exemption reason is only sent when the tax entry has one, so taxed lines
                    // carry no empty tag.
                    if (!string.IsNullOrEmpty(GlobalHelper.toString(lDataSet["taxaimotivo"])))
                    {
                        serializationDocLines += "<ns2:TaxExemptionReason>" + GlobalHelper.toString(lDataSet["taxaimotivo"]) + "</ns2:TaxExemptionReason>";
                    }
                    serializationDocLines += "</Line>";
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (cnSelect != null) cnSelect.Close();
            }
            return serializationDocLines;
        }

        /// <summary>
        /// Transport-service counterpart of getSoapEnvelopeHeader_FT; it uses the soapenv prefix
        /// and leaves &lt;soapenv:Body/&gt; for getSoapEnvelope to replace, and it also renews the
        /// credentials.
        /// </summary>
        private string getSoapEnvelopeHeader_DT()
        {
            //BuilCredentials;
            buildCredentials();


            string serializationHeader = string.Empty;
            try
            {
                serializationHeader += "<?xml version='1.0' encoding='utf-8' standalone='no'?>";
                serializationHeader += "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\">";
                serializationHeader += "<soapenv:Header>";
                serializationHeader += "<wss:Security xmlns:wss=\"http://schemas.xmlsoap.org/ws/2002/12/secext\">";
                serializationHeader += "<wss:UsernameToken>";
                serializationHeader += "<wss:Username>" + _myEmp.atusername + "</wss:Username>";
                serializationHeader += "<wss:Password>" + _PassFinancasEncriptada + "</wss:Password>";
                serializationHeader += "<wss:Nonce>" + _ChaveSimetricaEncriptada + "</wss:Nonce>";
                serializationHeader += "<wss:Created>" + _DataCriacaoEncriptada + "</wss:Created>";
                serializationHeader += "</wss:UsernameToken>";
                serializationHeader += "</wss:Security>";
                serializationHeader += "</soapenv:Header>";
                serializationHeader += "<soapenv:Body/>";
                serializationHeader += "</soapenv:Envelope>";
            }
            catch (Exception)
            {
                throw;
            }
            return serializationHeader;
        }

        /// <summary>
        /// Returns one &lt;Line&gt; per document line in linha order. Unlike the invoice lines
        /// there is no grouping, and the same article and line-type exclusions are applied in C#
        /// instead of SQL.
        /// </summary>
        private string getSoapEnvelopeDocLines_DT(DateTime docData, int docID)
        {
            string cmd="";
            string serializationDocLines = string.Empty;
            SqlConnection cnSelect = null;
            try
            {
                cnSelect = new SqlConnection(_myEmp.SqlConnectionTransaction.ConnectionString);
                cnSelect.Open();
                cmd = "SELECT T1.[linha],T1.[artigo],T1.[desig1],T1.[desig2],T1.[linhatipo],T1.[unimed],T1.[quant],T1.[liquido],T1.[docrefid],ISNULL(T1.[docrefdt],getdate()) as DocRefDt,T1.[docref],T1.[docrefn],T1.[docrefrazao] "
                     + "FROM [" + GlobalHelper.ano(docData, 2) + "doclin] T1 "
                     + "WHERE T1.[docid]=" + docID + " "
                     + "ORDER BY T1.[linha]";

                SqlCommand cmdSelectDoc = new SqlCommand(cmd, cnSelect);
                SqlDataReader lDataSet = null;
                lDataSet = cmdSelectDoc.ExecuteReader();
                // This check counts every line, including ones filtered out below, so a document
                // whose lines are all excluded still returns an empty string rather than throwing.
                if (!lDataSet.HasRows)
                {
                    throw new Exception("O documento " + GlobalHelper.plicas(GlobalHelper.toString(docID)) + " não tem linhas, Contacte o Suporte técnico.");
                }

                while (lDataSet.Read())
                {
                    // Skips lines whose article starts with * or whose line type starts with C,
                    // the same rule the invoice query applies in SQL.
                    if (GlobalHelper.left(GlobalHelper.toString(lDataSet["artigo"]), 1) != "*"
                        && GlobalHelper.left(GlobalHelper.toString(lDataSet["linhatipo"]), 1) != "C")
                    {
                        serializationDocLines += "<Line>";
                        // Both description fields are joined and escaped so the product text
                        // cannot break the XML.
                        serializationDocLines += "<ProductDescription>" + System.Security.SecurityElement.Escape(GlobalHelper.toString(lDataSet["desig1"]) + GlobalHelper.toString(lDataSet["desig2"])) + "</ProductDescription>";
                        serializationDocLines += "<Quantity>" + GlobalHelper.toString(lDataSet["quant"], new System.Globalization.CultureInfo("en-US")) + "</Quantity>";
                        serializationDocLines += "<UnitOfMeasure>" + GlobalHelper.toString(lDataSet["unimed"]) + "</UnitOfMeasure>";
                        // Unit price is net amount divided by quantity, with 0 when quantity is 0
                        // to avoid dividing by zero; for example liquido 50 and quant 4 give 12.5.
                        serializationDocLines += "<UnitPrice>" + GlobalHelper.toString(GlobalHelper.toDecimal(lDataSet["quant"]) == 0 ? 0 : GlobalHelper.toDecimal(lDataSet["liquido"]) / GlobalHelper.toDecimal(lDataSet["quant"]), new System.Globalization.CultureInfo("en-US")) + "</UnitPrice>";
                        serializationDocLines += "</Line>";

                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (cnSelect != null) cnSelect.Close();
            }
            return serializationDocLines;
        }

        /// <summary>
        /// Saves an envelope or reply under pathat\eComunicacoes\&lt;four-digit year of
        /// docDate&gt;, creating the folder when needed. An empty name or content saves nothing.
        /// </summary>
        private void writeSoapEnvelopeToFile(DateTime docDate,string oRequest, string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(oRequest))
                return;


            string docFolder;
            docFolder = DirectoryHelper.Combine(_myEmp.pathat, @"\eComunicacoes\" + GlobalHelper.ano(docDate, 4));

            if (!Directory.Exists(docFolder))
            {
                Directory.CreateDirectory(docFolder);
            }

            docFolder = System.IO.Path.Combine(docFolder, fileName);

            try
            {
                // The text is parsed into an XDocument and saved from it, so only well-formed XML
                // is written; parse or save errors are swallowed so a logging problem does not
                // stop the send.
                using (System.IO.TextReader data = new System.IO.StringReader(oRequest))
                {
                    XDocument xDocumentRequest = XDocument.Load(data);
                    xDocumentRequest.Save(docFolder);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Public entry for re-reading a saved reply file into MensagemRetorno. A missing file only
        /// sets the message and leaves CodigoRetorno as it was.
        /// </summary>
        public string readSoapEnvelopeResponseFile(string xmlFile)
        {
            if (!File.Exists(xmlFile)) { this.MensagemRetorno = "Ficheiro de resposta não localizado."; return this.MensagemRetorno; }

            DataSet dataSet = new DataSet();
            // DataSet.ReadXml infers one table per repeating or complex element, named by local
            // name, which is what the parser below looks up.
            dataSet.ReadXml(xmlFile);

            readSoapEnvelopeResponse(dataSet);
            return this.MensagemRetorno;
        }

        /// <summary>
        /// Parses reply text into the result properties. Empty text returns without touching them,
        /// which keeps a transport failure's -500 code and message.
        /// </summary>
        private void readSoapEnvelopeResponse(string oRequest)
        {
            if (string.IsNullOrEmpty(oRequest)) { return; }

            try
            {
                DataSet dataSet = new DataSet();
                using (System.IO.StringReader data = new System.IO.StringReader(oRequest))
                {
                    dataSet.ReadXml(data);

                    readSoapEnvelopeResponse(dataSet);
                }
            }
            catch (Exception)
            {
                // Any parse error is replaced by this generic message, so the original XML error
                // text is not passed on.
                throw new Exception("Não foi possivel ler envelope de resposta.");
            }
        }

        /// <summary>
        /// Maps the reply's inferred tables onto CodigoRetorno and MensagemRetorno. CodigoRetorno
        /// starts at -1, so a reply without a ReturnCode column counts as a failure in
        /// setRetornoDBF.
        /// </summary>
        private void readSoapEnvelopeResponse(DataSet dataSet)
        {
            CodigoRetorno = -1;
            string data = "";

            // A reply with no elements at all yields no tables and a generic send-error message.
            if (dataSet.Tables.Count < 1)
            {
                this.MensagemRetorno = "ERRO de envio. Contacte o suporte técnico.";
                return;
            }

            // Invoice replies: the last row's ReturnCode wins, and message, number and code are
            // appended without separators; ATDocCodeID and ATDocNumero are not set in this branch.
            if (dataSet.Tables.Contains("RegisterInvoiceResponseElem"))      //Documento FT/FS/NC
            {
                data += "DOCUMENTO COMERCIAL A CLIENTES" + "\r\r";
                foreach (DataRow dr in dataSet.Tables["RegisterInvoiceResponseElem"].Rows)
                {
                    if (dr.Table.Columns.Contains("ReturnCode")) { CodigoRetorno = GlobalHelper.toInt(dr["ReturnCode"]); }
                    if (dr.Table.Columns.Contains("ReturnMessage")) { data += GlobalHelper.toString(dr["ReturnMessage"]); }
                    if (dr.Table.Columns.Contains("DocumentNumber")) { data += GlobalHelper.toString(dr["DocumentNumber"]); }
                    if (dr.Table.Columns.Contains("ATDocCodeID")) { data += GlobalHelper.toString(dr["ATDocCodeID"]); }
                    data += "\r";
                }
            }
            else if (dataSet.Tables.Contains("ResponseStatus") || dataSet.Tables.Contains("envioDocumentoTransporteResponseElem"))     //Documento GR/DV/GT
            {
                data += "DOCUMENTO DE MOVIMENTAÇÃO DE MERCADORIAS" + "\r\r";
                if (dataSet.Tables.Contains("ResponseStatus"))
                {
                    foreach (DataRow dr in dataSet.Tables["ResponseStatus"].Rows)
                    {
                        if (dr.Table.Columns.Contains("ReturnCode")) { CodigoRetorno = GlobalHelper.toInt(dr["ReturnCode"]); }
                        // The return message goes through GlobalHelper.when together with OK and a
                        // success text before it is added to the summary.
                        if (dr.Table.Columns.Contains("ReturnMessage")) { data += GlobalHelper.when(GlobalHelper.toString(dr["ReturnMessage"]), "OK", "Documento registado com sucesso."); }
                        data += "\r";
                    }
                }

                if (dataSet.Tables.Contains("envioDocumentoTransporteResponseElem"))
                {
                    foreach (DataRow dr in dataSet.Tables["envioDocumentoTransporteResponseElem"].Rows)
                    {
                        if (dr.Table.Columns.Contains("DocumentNumber"))
                        {
                            // Number and AT code are kept in properties because setRetornoDBF
                            // stores them.
                            ATDocNumero = GlobalHelper.toString(dr["DocumentNumber"]);
                            data += "\rNumero do Documento registado: " + ATDocNumero;
                        }
                        if (dr.Table.Columns.Contains("ATDocCodeID"))
                        {
                            ATDocCodeID = GlobalHelper.toString(dr["ATDocCodeID"]);
                            data += "\rCódigo atribuido pela AT: " + ATDocCodeID;
                        }
                    }
                }
            }
            else if (dataSet.Tables.Contains("Fault"))      // Erro WebService
            {
                CodigoRetorno = -500;
                data += "#ERRO de WebService" + "\r\r";
                foreach (DataRow dr in dataSet.Tables["Fault"].Rows)
                {
                    if (dr.Table.Columns.Contains("faultstring")) { data += GlobalHelper.toString(dr["faultstring"]); }
                    if (dr.Table.Columns.Contains("detail")) { data += " (" + GlobalHelper.toString(dr["detail"]) + ")"; }
                    data += "\r";
                }
                data += "Contacte o suporte técnico.";
            }
            else
            {
                data += "Não foi possivel identificar o tipo de resposta. " + "\r" + "Contacte o suporte técnico.";
            }
            // The summary replaces any earlier message, including a transport message.
            this.MensagemRetorno = data;
        }

        /// <summary>
        /// Fills the three encrypted credential fields for one envelope. It reads the authority's
        /// public certificate from embedded resources, encrypts password and UTC timestamp with a
        /// fresh symmetric key in ECB mode, and encrypts that key with the certificate's RSA key
        /// for the Nonce.
        /// </summary>
        private void buildCredentials()
        {
            string strCreated;
            string certPublicKey;

            DateTime lCreated = DateTime.Now;
            lCreated = lCreated.ToUniversalTime();
            // UTC time with two fractional digits and a literal Z, for example 14:05:09.37 becomes
            // ...T14:05:09.37Z.
            strCreated = lCreated.ToString("yyyy-MM-ddTHH:mm:ss.ff") + "Z";

            using (Stream certStream = EmbeddedResourcesHelper.getResourceStream(_assembly, "Certificados.ChavePublicaAT.cer"))
            {
                // A missing certificate resource stops the envelope build with this message.
                if (certStream == null) { throw new Exception("Erro na obtenção de Chave Publica AT."); }

                // Read certificate and returns the public key to be encrypted
                byte[] rawdata = new byte[certStream.Length];
                // Reads byte by byte up to the stream's reported length to fill the array.
                for (int i = 0; i < certStream.Length; i++) { rawdata[i] = (byte)certStream.ReadByte(); }
                X509Certificate2 c = new X509Certificate2();
                c = new X509Certificate2(rawdata);
                // Only the public part is exported as XML, to be loaded into the RSA provider
                // below.
                certPublicKey = c.PublicKey.Key.ToXmlString(false); //we just need public key;

            }

            // Create a new symmetric encyption settings (Rijndael) - Simetric Key
            RijndaelManaged rijndaelManaged = new RijndaelManaged();
            // A new Rijndael instance per call gives each envelope new key material, so two
            // envelopes never share a Nonce.
            rijndaelManaged.GenerateKey();
            rijndaelManaged.Mode = CipherMode.ECB;
            rijndaelManaged.Padding = PaddingMode.PKCS7;

            // Creates symmetric encyptor/decryptor - Simetric Key
            SymmetricAlgorithm symmetricAlgorithm = SymmetricAlgorithm.Create();
            symmetricAlgorithm.Key = rijndaelManaged.IV;
            symmetricAlgorithm.IV = rijndaelManaged.IV;
            // ECB mode does not use the IV during encryption, so the ciphertext depends only on
            // the key and the plaintext.
            symmetricAlgorithm.Mode = CipherMode.ECB;

            // Encrypt Password using symmetric algorithm data
            MemoryStream memoryStream = new MemoryStream();
            // Disposing the StreamWriter flushes it and closes the CryptoStream, which writes the
            // final PKCS7 block; ToArray further down is only taken after that, and a closed
            // MemoryStream still returns its data.
            using (StreamWriter streamWriter = new StreamWriter(new CryptoStream(memoryStream, symmetricAlgorithm.CreateEncryptor(symmetricAlgorithm.Key, symmetricAlgorithm.IV), CryptoStreamMode.Write)))
            {
                streamWriter.Write(_myEmp.atpassword);
            }

            MemoryStream memoryStreamD = new MemoryStream();
            // A second encryptor from the same key encrypts the timestamp separately, so each
            // field can be decrypted on its own.
            using (StreamWriter streamWriter1 = new StreamWriter(new CryptoStream(memoryStreamD, symmetricAlgorithm.CreateEncryptor(symmetricAlgorithm.Key, symmetricAlgorithm.IV), CryptoStreamMode.Write)))
            {
                streamWriter1.Write(strCreated);
            }
            
            // Create variable with encrypted password
            _PassFinancasEncriptada = Convert.ToBase64String(memoryStream.ToArray());
            _DataCriacaoEncriptada = Convert.ToBase64String(memoryStreamD.ToArray());

            RSACryptoServiceProvider rsaCryptoServiceProvider = new RSACryptoServiceProvider();
            rsaCryptoServiceProvider.FromXmlString(certPublicKey);
            // false selects PKCS#1 v1.5 padding instead of OAEP; the receiver decrypts this key
            // with its private key and then the password and timestamp.
            byte[] chaveSimetrica = rsaCryptoServiceProvider.Encrypt(symmetricAlgorithm.Key, false);

            _ChaveSimetricaEncriptada = Convert.ToBase64String(chaveSimetrica);
        }

        /// <summary>
        /// Returns the return id of the most recent atdoc row for this document in docData's year
        /// that either starts with a positive number or links to a SAF-T row, or "" when none
        /// exists. A failed attempt stored as "-500" casts to a negative number and is skipped.
        /// </summary>
        private string getATDocCodeID(DateTime docData, int docID)
        {
            try
            {
                SqlConnection cnSelect = new SqlConnection(_myEmp.SqlConnectionTransaction.ConnectionString);
                cnSelect.Open();

                // ORDER BY id DESC with a single Read means only the newest qualifying row is
                // used.
                string cmdSelectATDocCode = "SELECT [atreturnid],[atsendnum],[atsenddt] "
                            + "FROM [atdoc] "
                            + "WHERE YEAR([atsenddocdt])=" + GlobalHelper.toString(docData.Year) + " AND [atsenddoc_id]=" + GlobalHelper.toString(docID) + " AND (CAST(SUBSTRING([atreturnid],1,8) as int)>0 OR [atsaft_id]>0) "
                            + "ORDER BY [id] DESC";
                               
                SqlCommand cmd = new SqlCommand(cmdSelectATDocCode, cnSelect);
                SqlDataReader lDataSet = null;
                lDataSet = cmd.ExecuteReader();

                if (lDataSet.HasRows)
                {
                    lDataSet.Read();
                    string atReturnId = GlobalHelper.toString(lDataSet["atreturnid"]);
                    // Reader and connection are closed before returning on both paths.
                    lDataSet.Close();
                    cnSelect.Close();
                    return atReturnId;
                }
                else
                {
                    lDataSet.Close();
                    cnSelect.Close();
                }

            }
            catch (Exception) { throw; }
            return "";
        }

        /// <summary>
        /// Maps the SAF-T file's root namespace to the version code the jar expects: 1.01 to R01 up
        /// to 1.04 to R04, and "" for any other namespace. The whole file is loaded on each call,
        /// and sendSAFT calls it up to three times per send.
        /// </summary>
        private string getSaftVersionFromFile(string saftFile)
        {
            XmlDocument xml = new XmlDocument();
            xml.Load(saftFile);
            string rootNS = xml.DocumentElement.NamespaceURI;

            if (rootNS == "urn:OECD:StandardAuditFile-Tax:PT_1.01_01")
            {
                return "R01";
            }
            else if (rootNS == "urn:OECD:StandardAuditFile-Tax:PT_1.02_01")
            {
                return "R02";
            }
            else if (rootNS == "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")
            {
                return "R03";
            }
            else if (rootNS == "urn:OECD:StandardAuditFile-Tax:PT_1.04_01")
            {
                return "R04";
            }

            return "";
        }

        /// <summary>
        /// Returns the inner XML of the first HeaderComment element in the SAF-T file, or "" when
        /// there is none.
        /// </summary>
        private string getIdFileFromFile(string saftFile)
        {
            XmlDocument xml = new XmlDocument();
            xml.Load(saftFile);

            XmlNodeList oHeaderComment = xml.GetElementsByTagName("HeaderComment");
            if (oHeaderComment.Count > 0)
            {
                return oHeaderComment[0].InnerXml;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Builds a fixed sample invoice envelope with fresh credentials and saves it as
        /// SOAPenvelope_FT.xml relative to the current working directory before returning it.
        /// </summary>
        private string getSoapEnvelope_FT()
        {
            //BuilCredentials;
            buildCredentials();


            string serializationHeader = string.Empty;
            try
            {
                serializationHeader += "<?xml version='1.0' encoding='utf-8' standalone='no'?>";
                serializationHeader += "<S:Envelope xmlns:S=\"http://schemas.xmlsoap.org/soap/envelope/\">";
                serializationHeader += "<S:Header>";
                serializationHeader += "<wss:Security xmlns:wss=\"http://schemas.xmlsoap.org/ws/2002/12/secext\">";
                serializationHeader += "<wss:UsernameToken>";
                serializationHeader += "<wss:Username>" + _myEmp.atusername + "</wss:Username>";
                serializationHeader += "<wss:Password>" + _PassFinancasEncriptada + "</wss:Password>";
                serializationHeader += "<wss:Nonce>" + _ChaveSimetricaEncriptada + "</wss:Nonce>";
                serializationHeader += "<wss:Created>" + _DataCriacaoEncriptada + "</wss:Created>";
                serializationHeader += "</wss:UsernameToken>";
                serializationHeader += "</wss:Security>";
                serializationHeader += "</S:Header>";

                serializationHeader += "<S:Body>";
                serializationHeader += "<ns2:RegisterInvoiceElem xmlns:ns2=\"http://servicos.portaldasfinancas.gov.pt/faturas/\">";
                serializationHeader += "<TaxRegistrationNumber>123456789</TaxRegistrationNumber>";
                serializationHeader += "<ns2:InvoiceNo>501 13A/1</ns2:InvoiceNo>";
                serializationHeader += "<ns2:InvoiceDate>2013-06-13</ns2:InvoiceDate>";
                serializationHeader += "<ns2:InvoiceType>FT</ns2:InvoiceType>";
                serializationHeader += "<ns2:InvoiceStatus>N</ns2:InvoiceStatus>";
                serializationHeader += "<CustomerTaxID>299999998</CustomerTaxID>";
                serializationHeader += "<Line>";
                serializationHeader += "<ns2:CreditAmount>100</ns2:CreditAmount>";
                serializationHeader += "<ns2:Tax>";
                serializationHeader += "<ns2:TaxType>IVA</ns2:TaxType>";
                serializationHeader += "<ns2:TaxCountryRegion>PT</ns2:TaxCountryRegion>";
                serializationHeader += "<ns2:TaxPercentage>23</ns2:TaxPercentage>"; 
                serializationHeader += "</ns2:Tax>"; 
                serializationHeader += "</Line>"; 
                serializationHeader += "<DocumentTotals>"; 
                serializationHeader += "<ns2:TaxPayable>23</ns2:TaxPayable>"; 
                serializationHeader += "<ns2:NetTotal>100</ns2:NetTotal>"; 
                serializationHeader += "<ns2:GrossTotal>123</ns2:GrossTotal>"; 
                serializationHeader += "</DocumentTotals>"; 
                serializationHeader += "</ns2:RegisterInvoiceElem>"; 
                serializationHeader += "</S:Body>"; 

                serializationHeader += "</S:Envelope>";

                // Loading through XDocument checks that the text is well-formed before it is
                // saved.
                XDocument xDocumentRequest = XDocument.Load(new StringReader(serializationHeader));
                xDocumentRequest.Save("SOAPenvelope_FT.xml");
            }
            catch (Exception)
            {
                throw;
            }
            return serializationHeader;
        }

        /// <summary>
        /// Transport-document counterpart of getSoapEnvelope_FT with fixed sample values, saved as
        /// SOAPenvelope_DT.xml in the current working directory.
        /// </summary>
        private string getSoapEnvelope_DT()
        {
            //BuilCredentials;
            buildCredentials();

            string serializationHeader = string.Empty;
            try
            {
                serializationHeader += "<?xml version='1.0' encoding='utf-8' standalone='no'?>";
                serializationHeader += "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\">";
                serializationHeader += "<soapenv:Header>";
                serializationHeader += "<wss:Security xmlns:wss=\"http://schemas.xmlsoap.org/ws/2002/12/secext\">";
                serializationHeader += "<wss:UsernameToken>";
                serializationHeader += "<wss:Username>" + _myEmp.atusername + "</wss:Username>";
                serializationHeader += "<wss:Password>" + _PassFinancasEncriptada + "</wss:Password>";
                serializationHeader += "<wss:Nonce>" + _ChaveSimetricaEncriptada + "</wss:Nonce>";
                serializationHeader += "<wss:Created>" + _DataCriacaoEncriptada + "</wss:Created>";
                serializationHeader += "</wss:UsernameToken>";
                serializationHeader += "</wss:Security>";
                serializationHeader += "</soapenv:Header>";

                serializationHeader += "<soapenv:Body>";
                serializationHeader += "<ns2:envioDocumentoTransporteRequestElem xmlns:ns2=\"https://servicos.portaldasfinancas.gov.pt/sgdtws/documentosTransporte/\">";
                serializationHeader += "<TaxRegistrationNumber>123456789</TaxRegistrationNumber>";
                serializationHeader += "<CompanyName>Fazedor DT</CompanyName>";
                serializationHeader += "<CompanyAddress>";
                serializationHeader += "<Addressdetail>Morada Empresa</Addressdetail>";
                serializationHeader += "<City>Cidade Empresa</City>";
                serializationHeader += "<PostalCode>1000-100</PostalCode>";
                serializationHeader += "<Country>PT</Country>";
                serializationHeader += "</CompanyAddress>";
                serializationHeader += "<DocumentNumber>GT 13/79</DocumentNumber>";
                serializationHeader += "<MovementStatus>N</MovementStatus>";
                serializationHeader += "<MovementDate>2013-06-21</MovementDate>";
                serializationHeader += "<MovementType>GT</MovementType>";
                serializationHeader += "<CustomerTaxID>999999990</CustomerTaxID>";


                serializationHeader += "<AddressFrom>";
                serializationHeader += "<Addressdetail>Morada Carga</Addressdetail>";
                serializationHeader += "<City>Cidade Carga</City>";
                serializationHeader += "<PostalCode>1000-100</PostalCode>";
                serializationHeader += "<Country>PT</Country>";
                serializationHeader += "</AddressFrom>";
                serializationHeader += "<MovementStartTime>2013-06-21T19:44:36</MovementStartTime>";

                serializationHeader += "<Line>";
                serializationHeader += "<ProductDescription>Produto1</ProductDescription>";
                serializationHeader += "<Quantity>1</Quantity>";
                serializationHeader += "<UnitOfMeasure>KG</UnitOfMeasure>";
                serializationHeader += "<UnitPrice>0.00</UnitPrice>";
                serializationHeader += "</Line>";
                serializationHeader += "</ns2:envioDocumentoTransporteRequestElem>";
                serializationHeader += "</soapenv:Body>";
                serializationHeader += "</soapenv:Envelope>";


                XDocument xDocumentRequest = XDocument.Load(new StringReader(serializationHeader));
                xDocumentRequest.Save("SOAPenvelope_DT.xml");
            }
            catch (Exception)
            {
                throw;
            }

            return serializationHeader;
        }

        /// <summary>
        /// Builds a fixed sample invoice envelope without an XML declaration. It does not call
        /// buildCredentials, so the token carries whatever the credential fields last held, or
        /// empty values if they were never set.
        /// </summary>
        private string GenerateXmlString()
        {
            StringBuilder requestData = new StringBuilder();
            requestData.Append("<S:Envelope xmlns:S=\"http://schemas.xmlsoap.org/soap/envelope/\">");
            requestData.Append("<S:Header>");
            requestData.Append("<wss:Security xmlns:wss=\"http://schemas.xmlsoap.org/ws/2002/12/secext\">");
            requestData.Append("<wss:UsernameToken>");
            requestData.Append("<wss:Username>" + _myEmp.atusername + "</wss:Username>");
            requestData.Append("<wss:Password>" + _PassFinancasEncriptada + "</wss:Password>");
            requestData.Append("<wss:Nonce>" + _ChaveSimetricaEncriptada + "</wss:Nonce>");
            requestData.Append("<wss:Created>" + _DataCriacaoEncriptada + "</wss:Created>");
            requestData.Append("</wss:UsernameToken>");
            requestData.Append("</wss:Security>");
            requestData.Append("</S:Header>");

            requestData.Append("<S:Body>");
            requestData.Append("<ns2:RegisterInvoiceElem xmlns:ns2=\"http://servicos.portaldasfinancas.gov.pt/faturas/\">");
            requestData.Append("<TaxRegistrationNumber>XXXXXXXXX</TaxRegistrationNumber>");
            requestData.Append("<ns2:InvoiceNo>FT 1/1</ns2:InvoiceNo>");
            requestData.Append("<ns2:InvoiceDate>2012-05-05</ns2:InvoiceDate>");
            requestData.Append("<ns2:InvoiceType>FT</ns2:InvoiceType>");
            requestData.Append("<ns2:InvoiceStatus>N</ns2:InvoiceStatus>");
            requestData.Append("<CustomerTaxID>299999998</CustomerTaxID>");
            requestData.Append("<Line>");
            requestData.Append("<ns2:DebitAmount>100</ns2:DebitAmount>");
            requestData.Append("<ns2:Tax>");
            requestData.Append("<ns2:TaxType>IVA</ns2:TaxType>");
            requestData.Append("<ns2:TaxCountryRegion>PT</ns2:TaxCountryRegion>");
            requestData.Append("<ns2:TaxPercentage>23</ns2:TaxPercentage>");
            requestData.Append("</ns2:Tax>");
            requestData.Append("</Line>");
            requestData.Append("<DocumentTotals>");
            requestData.Append("<ns2:TaxPayable>23</ns2:TaxPayable>");
            requestData.Append("<ns2:NetTotal>100</ns2:NetTotal>");
            requestData.Append("<ns2:GrossTotal>123</ns2:GrossTotal>");
            requestData.Append("</DocumentTotals>");
            requestData.Append("</ns2:RegisterInvoiceElem>");
            requestData.Append("</S:Body>");

            requestData.Append("</S:Envelope>");
            return requestData.ToString();
        }

        /// <summary>
        /// Fills typed request objects for an invoice and a transport document with sample values
        /// and writes their serialized XML to the console; nothing is sent or saved.
        /// </summary>
        private void buildClasseEnvio()
        {
            try
            {
                Models.RegisterInvoiceRequest pedido = new Models.RegisterInvoiceRequest();
                pedido.RegisterInvoiceElem = new Models.RegisterInvoiceType();
                pedido.RegisterInvoiceElem.TaxRegistrationNumber = "555555559";
                pedido.RegisterInvoiceElem.InvoiceNo = "2";
                pedido.RegisterInvoiceElem.InvoiceDate = GlobalHelper.toDateTime(DateTime.Now);
                pedido.RegisterInvoiceElem.InvoiceType = Models.InvoiceType.FT;
                pedido.RegisterInvoiceElem.InvoiceStatus = Models.InvoiceStatus.N;
                List<Models.RegisterInvoiceTypeLine> _Lines = new List<Models.RegisterInvoiceTypeLine>();
                Models.RegisterInvoiceTypeLine _RegisterInvoiceTypeLine = new Models.RegisterInvoiceTypeLine();
                _RegisterInvoiceTypeLine.ItemElementName = Models.ItemChoiceType.CreditAmount;
                _RegisterInvoiceTypeLine.Item = 125.98m;
                _RegisterInvoiceTypeLine.Tax = new Models.Tax();
                _RegisterInvoiceTypeLine.Tax.TaxType = "IVA";
                _RegisterInvoiceTypeLine.Tax.TaxCountryRegion = "PT";
                _RegisterInvoiceTypeLine.Tax.TaxPercentage = 23m;
                _Lines.Add(_RegisterInvoiceTypeLine);
                pedido.RegisterInvoiceElem.Line = _Lines.ToArray();
                pedido.RegisterInvoiceElem.DocumentTotals = new Models.RegisterInvoiceTypeDocumentTotals();
                pedido.RegisterInvoiceElem.DocumentTotals.TaxPayable = 2m;
                pedido.RegisterInvoiceElem.DocumentTotals.NetTotal = 8m;
                pedido.RegisterInvoiceElem.DocumentTotals.GrossTotal = 10m;
                // Shows the XML that XmlHelper.SerializeToString produces for the typed invoice
                // request.
                Console.WriteLine(XmlHelper.SerializeToString(pedido));

                //DT
                // Criar envios soap
                envioDocumentoTransporteRequest _DT = new envioDocumentoTransporteRequest();
                _DT.envioDocumentoTransporteRequestElem = new StockMovement();
                _DT.envioDocumentoTransporteRequestElem.TaxRegistrationNumber = "123456789/1";
                _DT.envioDocumentoTransporteRequestElem.CompanyName = "Empresa Exemplo";
                AddressStructurePT _Empresa = new AddressStructurePT();
                _Empresa.Addressdetail = "Rua das moradas";
                _Empresa.City = "CBR";
                _Empresa.PostalCode = "1001_001";
                _Empresa.Country = "PT";
                _DT.envioDocumentoTransporteRequestElem.CompanyAddress = _Empresa;
                _DT.envioDocumentoTransporteRequestElem.MovementStatus = MovementStatus.N;
                _DT.envioDocumentoTransporteRequestElem.MovementDate = DateTime.Now;
                _DT.envioDocumentoTransporteRequestElem.MovementType = MovementType.GT;
                _DT.envioDocumentoTransporteRequestElem.MovementStartTime = GlobalHelper.toDateTime(DateTime.Now);

                // Same console output for the typed transport request.
                Console.WriteLine(XmlHelper.SerializeToString(_DT));
            }
            catch (Exception) { throw; }
        }

    }
}
