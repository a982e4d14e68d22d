/*
 * Validates XML files against an XSD and converts objects to and from XML strings and files with
 * XmlSerializer. The path- and stream-based Validate overloads load the schema into an
 * XmlSchemaSet and funnel into the set-based overload, which reads the whole document through a
 * validating reader; the static hasErrors counter and ValidationCallBack are shared by every call.
 * The serializers differ in encoding, indentation, XML declaration and whether xsi/xsd namespace
 * declarations appear. On failure, the GetFrom methods return a new T(), while the Deserialize
 * methods return default(T).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace symeNex.Helpers
{
	public static class XmlHelper
	{
		/// <summary>
		/// Reset by each Validate call and bumped by ValidationCallBack, so validations must not
		/// run at the same time.
		/// </summary>
		static int hasErrors = 0;

		#region Validate
		/// <summary>
		/// Blank names throw before any file is opened; the XSD path is then loaded into a set and
		/// validated by the set-based overload.
		/// </summary>
		public static bool Validate(string xmlFilename_, string xsdFileName_)
		{
			if (String.IsNullOrWhiteSpace(xmlFilename_))
				throw new Exception("Ficheiro XML nulo ou inválido!");

			if (String.IsNullOrWhiteSpace(xsdFileName_))
				throw new Exception("Ficheiro XSD nulo ou inválido!");

			// Carrega Schema (XSD)
			XmlSchemaSet xmlSch = new XmlSchemaSet();
			// The null namespace argument makes the set use the target namespace declared inside
			// the schema.
			xmlSch.Add(null, xsdFileName_);

			// Valida Schema
			return Validate(xmlFilename_, xmlSch);
		}
		public static bool Validate(string xmlFilename_, Stream xsdFileName_)
		{
			if (String.IsNullOrWhiteSpace(xmlFilename_))
				throw new Exception("Ficheiro XML nulo ou inválido!");

			if (xsdFileName_ == null)
				throw new Exception("Ficheiro XSD nulo ou inválido!");

			// Carrega Schema (XSD)
			XmlSchemaSet xmlSch = new XmlSchemaSet();
			xmlSch.Add(null, XmlReader.Create(xsdFileName_));

			// Valida Schema
			return Validate(xmlFilename_, xmlSch);
		}
		/// <summary>
		/// ValidationCallBack throws on the first warning or error, so that exception leaves this
		/// method from the Read loop; a document read through without events returns true.
		/// </summary>
		public static bool Validate(string xmlFilename_, XmlSchemaSet xmlSchemaSet_)
		{
			hasErrors = 0;

			// Seleciona Schema
			XmlSchema cSchema = null;
			// Only the last schema the set enumerates is kept and added to the reader settings.
			foreach (XmlSchema schema in xmlSchemaSet_.Schemas())
				cSchema = schema;

			// Regras de validação
			var rdSettings = new XmlReaderSettings();
			rdSettings.Schemas.Add(cSchema);
			rdSettings.ValidationEventHandler += new ValidationEventHandler(ValidationCallBack);
			rdSettings.ValidationType = ValidationType.Schema;
			// With warnings reported, content that no schema covers also reaches the callback,
			// which throws on it as well.
			rdSettings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;

			// Carrega XML para memória
			XmlReader rd = XmlReader.Create(xmlFilename_, rdSettings);

			// Valida XML
			while (rd.Read()) { }
			rd.Close();

			if (hasErrors > 0)
				throw new Exception("Ficheiro XML validado com ERROS.");
			return true;
		}
		#endregion

		#region SerializeToString
		/// <summary>
		/// An empty prefix mapped to the empty namespace keeps the xsi and xsd declarations out of
		/// the output. Null input gives null; any failure becomes a generic exception and the
		/// original error is lost.
		/// </summary>
		public static string SerializeToString(object serializableObject, XmlSerializer serializer_ = null)
		{
			if (serializableObject == null)
				return null;
			try
			{
				// A serializer passed in is reused instead of building a new one for the type.
				if (serializer_ == null)
					serializer_ = new XmlSerializer(serializableObject.GetType());

				using (StringWriter textWriter = new StringWriter())
				{
					XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
					ns.Add(string.Empty, string.Empty);
					serializer_.Serialize(textWriter, serializableObject, ns);
					return textWriter.ToString();
				}
			}
			catch (Exception)
			{
				throw new Exception("Erro na serialização de objecto!");
			}
		}
		/// <summary>
		/// Writes through an XmlWriter so indentation and the XML declaration can be set; the
		/// declaration is left out by default.
		/// </summary>
		public static string SerializeToCleanString(object serializableObject, bool indent_ = false, bool omitXmlDeclarartion_ = true)
		{
			if (serializableObject == null)
				return null;
			try
			{
				XmlSerializer serializer = new XmlSerializer(serializableObject.GetType());

				using (StringWriter textWriter = new StringWriter())
				{
					UnicodeEncoding encoding = new UnicodeEncoding(false, false);
					XmlWriterSettings settings = new XmlWriterSettings();
					settings.Encoding = encoding;
					settings.Indent = indent_;
					settings.OmitXmlDeclaration = omitXmlDeclarartion_;
					XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
					ns.Add(string.Empty, string.Empty);

					using (XmlWriter writer = XmlWriter.Create(textWriter, settings))
					{
						serializer.Serialize(writer, serializableObject, ns);
					}
					return textWriter.ToString();
				}
			}
			catch (Exception)
			{
				throw new Exception("Erro na serialização de objecto!");
			}
		}
		#endregion

		#region SerializeToFile
		/// <summary>
		/// No namespace mapping is passed, so the xsi and xsd declarations are written;
		/// FileMode.Create overwrites an existing file, and the inner message is appended to the
		/// error.
		/// </summary>
		public static void SerializeToFile(object serializableObject, string fileName)
		{
			if (serializableObject == null)
				return;
			try
			{
				using (FileStream stream = new FileStream(fileName, FileMode.Create))
				{
					XmlSerializer serializer = new XmlSerializer(serializableObject.GetType());
					serializer.Serialize(stream, serializableObject);
				}
			}
			catch (Exception ex)
			{
				throw new Exception("Erro na serialização de objecto!\n\n" + ex.Message);
			}
		}
		/// <summary>
		/// Writes UTF-16 little-endian with a byte-order mark, indented and without declaration by
		/// default, and without xsi/xsd declarations.
		/// </summary>
		public static void SerializeToCleanFile(object serializableObject, string fileName, bool _indent = true, bool _omitXmlDeclarartion = true)
		{
			if (serializableObject == null)
				return;
			try
			{
				using (FileStream stream = new FileStream(fileName, FileMode.Create))
				{
					XmlSerializer serializer = new XmlSerializer(serializableObject.GetType());

					UnicodeEncoding encoding = new UnicodeEncoding(false, true);
					XmlWriterSettings settings = new XmlWriterSettings();
					settings.Encoding = encoding;
					settings.Indent = _indent;
					settings.OmitXmlDeclaration = _omitXmlDeclarartion;
					XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
					ns.Add(string.Empty, string.Empty);

					using (XmlWriter writer = XmlWriter.Create(stream, settings))
					{
						serializer.Serialize(writer, serializableObject, ns);
					}
				}
			}
			catch (Exception)
			{
				throw new Exception("Erro na serialização de objecto!");
			}
		}

		#region XmlHelper
		/// <summary>
		/// Serializa um objeto para a String XML equivalente
		/// </summary>
		/// <param name="value"></param>
		/// <param name="_indent"></param>
		/// <param name="_omitXmlDeclarartion"></param>
		/// <param name="serializer_"></param>
		/// <returns></returns>
		public static string SerializeToXml<T>(this T value, bool _indent = false, bool _omitXmlDeclarartion = false, XmlSerializer serializer_ = null) where T : class
		{
			if (value == null)
				return null;

			try
			{
				// No namespace mapping is passed here, unlike SerializeToCleanString, so the
				// default xsi and xsd declarations appear, and the declaration is kept by default.
				if (serializer_ == null)
					serializer_ = new XmlSerializer(value.GetType());

				XmlWriterSettings settings = new XmlWriterSettings();
				settings.Encoding = new UnicodeEncoding(false, false);
				settings.Indent = _indent;
				settings.OmitXmlDeclaration = _omitXmlDeclarartion;

				using (StringWriter textWriter = new StringWriter())
				{
					using (XmlWriter writer = XmlWriter.Create(textWriter, settings))
					{
						serializer_.Serialize(writer, value);
					}
					return textWriter.ToString();
				}
			}
			catch (Exception)
			{
				throw new Exception("Erro na serialização de objecto!");
			}
		}
		/// <summary>
		/// Serializa um objeto para Ficheiro XML 
		/// </summary>
		/// <param name="value"></param>
		/// <param name="_xmlFileName"></param>
		/// <param name="_indent"></param>
		/// <param name="_omitXmlDeclarartion"></param>
		/// <param name="serializer_"></param>
		public static void SerializeToXmlFile<T>(this T value, string _xmlFileName, bool _indent = true, bool _omitXmlDeclarartion = false, XmlSerializer serializer_ = null) where T : class
		{
			if (value == null)
				return;
			try
			{
				// A bare file name yields an empty folder, so nothing is created and the file is
				// written relative to the working directory.
				string folder = Path.GetDirectoryName(_xmlFileName);
				if (!string.IsNullOrWhiteSpace(folder) && !Directory.Exists(folder))
					Directory.CreateDirectory(folder);

				if (serializer_ == null)
					serializer_ = new XmlSerializer(value.GetType());

				XmlWriterSettings settings = new XmlWriterSettings();
				settings.Encoding = new UnicodeEncoding(false, false);
				settings.Indent = _indent;
				settings.OmitXmlDeclaration = _omitXmlDeclarartion;

				using (TextWriter textWriter = new StreamWriter(_xmlFileName))
				{
					using (XmlWriter writer = XmlWriter.Create(textWriter, settings))
					{
						serializer_.Serialize(writer, value);
					}
				}
			}
			catch (Exception)
			{
				throw new Exception("Erro na serialização de objecto!");
			}
		}
		#endregion
		#endregion

		#region GetFromDeserializedString
		/// <summary>
		/// An empty string throws inside the try, so like a parse failure it lands in the catch and
		/// returns a fresh new T(); callers can't tell bad input from an empty object.
		/// </summary>
		public static T GetFromDeserializedString<T>(string xmlString, XmlSerializer serializer_ = null) where T : class,new()
		{
			try
			{
				if (string.IsNullOrEmpty(xmlString))
					throw new Exception("String XLM para desserialização nula ou inválida!");

				var serializer = serializer_ ?? new XmlSerializer(typeof(T));
				using (var reader = new StringReader(xmlString))
				{
					return (T)serializer.Deserialize(reader);
				}
			}
			catch (Exception)
			{
				return new T();
			}
		}
		#endregion

		#region GetFromDeserializedFile
		/// <summary>
		/// A blank name or missing file throws; only reading or parsing errors fall back to a new
		/// T().
		/// </summary>
		public static T GetFromDeserializedFile<T>(string xmlFile) where T : class,new()
		{
			if (string.IsNullOrEmpty(xmlFile))
				throw new Exception("Nome de ficheiro nulo ou inválido");

			if (!File.Exists(xmlFile))
				throw new Exception("O ficheiro " + xmlFile + " não existe na localização indicada");

			try
			{
				using (TextReader reader = new StreamReader(xmlFile))
				{
					var serializer = new XmlSerializer(typeof(T));
					return (T)serializer.Deserialize(reader);
				}
			}
			catch (Exception)
			{
				return new T();
			}
		}
		#endregion

		#region DeserializeFromString

		/// <summary>
		/// Failures return default(T): null for classes and a zeroed value for structs, so a null
		/// result can mean bad or empty input.
		/// </summary>
		public static T DeserializeFromString<T>(string xmlString)
		{
			try
			{
				if (string.IsNullOrEmpty(xmlString))
					throw new Exception("String XLM para desserialização nula ou inválida!");

				var serializer = new XmlSerializer(typeof(T));
				using (var reader = new StringReader(xmlString))
				{
					return (T)serializer.Deserialize(reader);
				}
			}
			catch (Exception)
			{
				return default(T);
			}
		}
		#endregion

		#region DeserializeFromFile

		/// <summary>
		/// Name and existence checks throw; read or parse errors return default(T).
		/// </summary>
		public static T DeserializeFromFile<T>(string xmlFile)
		{
			if (string.IsNullOrEmpty(xmlFile))
				throw new Exception("Nome de ficheiro nulo ou inválido");

			if (!File.Exists(xmlFile))
				throw new Exception("O ficheiro " + xmlFile + " não existe na localização indicada");

			try
			{
				using (TextReader reader = new StreamReader(xmlFile))
				{
					var serializer = new XmlSerializer(typeof(T));
					return (T)serializer.Deserialize(reader);
				}
			}
			catch (Exception)
			{
				return default(T);
			}
		}
		#endregion

		#region Private
		/// <summary>
		/// Counts the event, then throws with the line number and message; warnings get a note that
		/// no matching schema was found.
		/// </summary>
		static void ValidationCallBack(object sender, ValidationEventArgs args)
		{
			// Incrementa erros.
			hasErrors++;

			if (args.Severity == XmlSeverityType.Warning)
				throw new Exception("AVISO: Não foi localizado um schema correspondente. A linha: " + args.Exception.LineNumber +
					" não foi validada" + '\t' + "MENSAGEM:" + args.Message);
			else
				throw new Exception("ERRO na linha: " + args.Exception.LineNumber + '\t' + "MENSAGEM: " + args.Message);
		}
		/// <summary>
		/// Builds a dotted element path from the root element down to the failing node, skipping
		/// the parentless document node; e.g. Linha under Fatura under root Doc gives
		/// Doc.Fatura.Linha. SourceObject must be an XmlNode.
		/// </summary>
		static string BuildQualifiedElementName(XmlSchemaValidationException exception)
		{
			try
			{
				var names = new List<string>();

				var currentNode = exception.SourceObject as XmlNode;

				names.Add(currentNode.Name);

				while (currentNode.ParentNode != null)
				{
					currentNode = currentNode.ParentNode;

					if (currentNode.ParentNode != null)
					{
						names.Add(currentNode.Name);
					}
				}

				names.Reverse();

				return string.Join(".", names);
			}
			catch (Exception ex)
			{
				// The message is printed before the bare throw rethrows with the original stack
				// trace.
				Console.WriteLine(ex.Message);
				throw;
			}
		}
		#endregion
	}
}
