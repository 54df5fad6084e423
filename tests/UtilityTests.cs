/*
 * Exercises the AlleLio helper library through xUnit facts, one per area: byte-array conversion
 * and search, HTML splitting, path-based member access, creating objects by type name, file and
 * URL I/O with XML round trips, timed execution, async-result wrapping, text encoding, XML
 * serialization and resources. Each fact builds its inputs inline and asserts on return values,
 * exception types or message fragments, so the asserts act as the library's expected behaviour.
 * The nested Shape, Part and SpecialPart types give the accessor fact a graph with fields,
 * properties, an array, an enum and a derived type. The file fact writes under a fresh temporary
 * folder and reads an HTTP server's base address from an environment variable, so that server must
 * be running.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using AlleLio.Base;
using AlleLio.Html;
using AlleLio.Processing;
using AlleLio.Reflection;
using AlleLio.Security;
using AlleLio.Xml;
using Xunit;

namespace AlleLio.Tests
{
	public class UtilityTests
	{
		/// <summary>
		/// Gives one byte per character, so byte indices in the search asserts match character
		/// positions in the literal.
		/// </summary>
		private static byte[] Ascii(string text)
		{
			return Encoding.ASCII.GetBytes(text);
		}

		[Fact]
		public void BytesAreConvertedComparedAndSearched()
		{
			byte[] l_Bytes = { 0x0A, 0xFF, 0x00 };
			// Hex output is lowercase, two digits per byte. Upper-case input is accepted, and an
			// odd digit count such as "0AF" must throw.
			Assert.Equal("0aff00", XiBinary.ToHexString(l_Bytes));
			Assert.Equal("0a ff 00", XiBinary.ToHexString(l_Bytes, " "));
			Assert.Equal(l_Bytes, XiBinary.FromHexString("0AFF00"));
			Assert.Empty(XiBinary.FromHexString(null));
			Assert.ThrowsAny<Exception>(() => XiBinary.FromHexString("0AF"));
			// Octal uses four digits per byte: 8 becomes 0010, 255 becomes 0377 and 0 becomes
			// 0000. A string whose length is not a multiple of four, such as "00100", must fail.
			Assert.Equal("001003770000", XiBinary.ToOctString(new byte[] { 8, 255, 0 }));
			Assert.Equal("0010-0377", XiBinary.ToOctString(new byte[] { 8, 255 }, "-"));
			Assert.Equal(new byte[] { 8, 255, 0 }, XiBinary.FromOctString("001003770000"));
			Assert.ThrowsAny<Exception>(() => XiBinary.FromOctString("00100"));
			Assert.Throws<ArgumentNullException>(() => XiBinary.ToHexString(null));

			// Two nulls are equal, but null and an empty array are not; arrays of different
			// lengths are unequal.
			Assert.True(XiBinary.IsEqual(null, null));
			Assert.False(XiBinary.IsEqual(null, new byte[0]));
			Assert.True(XiBinary.IsEqual(new byte[] { 1, 2 }, new byte[] { 1, 2 }));
			Assert.False(XiBinary.IsEqual(new byte[] { 1, 2 }, new byte[] { 1, 3 }));
			Assert.False(XiBinary.IsEqual(new byte[] { 1 }, new byte[] { 1, 2 }));

			byte[] l_Three = { 1, 2, 3 };
			// The result is clipped to the array, so asking for 9 from index 1 yields only {2,3}.
			// An empty result for (2, 1) shows the second number is not a count.
			Assert.Equal(new byte[] { 2, 3 }, XiBinary.SubSet(l_Three, 1, 9));
			Assert.Empty(XiBinary.SubSet(l_Three, 2, 1));
			Assert.Empty(XiBinary.SubSet(l_Three, 5, 6));
			Assert.ThrowsAny<Exception>(() => XiBinary.SubSet(l_Three, -1, 1));

			// The second argument is the number of trailing bits to drop. 0xA0 is 10100000, and
			// dropping 4 bits leaves 1010. Two bytes give 16 bits, and dropping 6 leaves the first
			// 10: 0000000110.
			Assert.Equal("1010", XiBinary.ToBitString(new byte[] { 0xA0 }, 4));
			Assert.Equal("0000000110", XiBinary.ToBitString(new byte[] { 0x01, 0x80 }, 6));
			Assert.Equal(string.Empty, XiBinary.ToBitString(null, 0));
			// Same rule for booleans: 16 bits less 7 leaves 9, the eight bits of 0xA0 followed by
			// the top bit of 0x80.
			Assert.Equal(new bool[] { true, false, true, false, false, false, false, false, true }, XiBinary.ToBoolArray(new byte[] { 0xA0, 0x80 }, 7));
			Assert.Empty(XiBinary.ToBoolArray(new byte[0], 0));
			Assert.ThrowsAny<Exception>(() => XiBinary.ToBoolArray(new byte[] { 1 }, 8));

			// Offsets in this text: "endobj" starts at 7, so its "obj" spans 10 to 12, and the
			// final "obj" spans 20 to 22.
			byte[] l_Text = Ascii("obj 1\r\nendobj x end\nobj");
			Assert.Equal(7, XiBinary.FirstIndexOf(l_Text, Ascii("endobj"), 0));
			Assert.Equal(20, XiBinary.FirstIndexOf(l_Text, Ascii("obj"), 11));
			Assert.Equal(-1, XiBinary.FirstIndexOf(l_Text, Ascii("nothing"), 0));
			// The string overloads skip whitespace in the searched bytes, so "endobjx" matches
			// "endobj x" at 7 and "abc" matches "a b c" at 4.
			Assert.Equal(7, XiBinary.FirstIndexOf(l_Text, "endobjx"));
			Assert.Equal(3, XiBinary.FirstIndexOf(Ascii("abcobj"), "obj", 1));
			Assert.Equal(-1, XiBinary.FirstIndexOf(Ascii("a bc"), "abcd", 0));
			Assert.Equal(4, XiBinary.FirstIndexOf(Ascii("xx  a b c"), "abc", 1));
			Assert.True(XiBinary.Contains(l_Text, "xend"));
			Assert.False(XiBinary.Contains(l_Text, "xyz"));
			// LastIndexOf returns the index of the match's last byte, and the start bounds where a
			// match may end. From 21, the "obj" ending at 22 is excluded, so the one ending at 12
			// is found.
			Assert.Equal(22, XiBinary.LastIndexOf(l_Text, Ascii("obj"), l_Text.Length - 1));
			Assert.Equal(12, XiBinary.LastIndexOf(l_Text, Ascii("obj"), 21));
			Assert.Equal(2, XiBinary.LastIndexOf(l_Text, Ascii("obj"), 11));
			Assert.Equal(-1, XiBinary.LastIndexOf(Ascii("zzxbj"), Ascii("obj"), 4));
			Assert.Equal(22, XiBinary.LastIndexOf(l_Text, "obj"));
			Assert.Equal(4, XiBinary.LastIndexOf(Ascii("a b c  "), Ascii("abc")));
			Assert.Equal(-1, XiBinary.LastIndexOf(Ascii("b c"), "abc"));
			Assert.Equal(-1, XiBinary.LastIndexOf(Ascii("zzxbc"), "abc"));
			Assert.Equal(4, XiBinary.LastIndexOf(Ascii("a b c  "), "bc", 5));

			// Bytes 2,3 taken from offset 1 and XORed with 7,7 give 5,4. A zero length, a null
			// array, a negative offset, or an offset plus length past either array's end are each
			// rejected.
			Assert.Equal(new byte[] { 5, 4 }, XiBinary.Xor(l_Three, 1, new byte[] { 7, 7 }, 0, 2));
			Assert.Throws<ArgumentOutOfRangeException>(() => XiBinary.Xor(l_Three, 0, l_Three, 0, 0));
			Assert.Throws<ArgumentNullException>(() => XiBinary.Xor(null, 0, l_Three, 0, 1));
			Assert.Throws<ArgumentNullException>(() => XiBinary.Xor(l_Three, 0, null, 0, 1));
			Assert.Throws<ArgumentOutOfRangeException>(() => XiBinary.Xor(l_Three, -1, l_Three, 0, 1));
			Assert.Throws<ArgumentOutOfRangeException>(() => XiBinary.Xor(l_Three, 0, l_Three, -1, 1));
			Assert.Throws<ArgumentOutOfRangeException>(() => XiBinary.Xor(l_Three, 2, l_Three, 0, 2));
			Assert.Throws<ArgumentOutOfRangeException>(() => XiBinary.Xor(l_Three, 0, l_Three, 2, 2));

			// Adjacent separators produce an empty part between them. The test expects exactly
			// three parts.
			byte[][] l_Parts = XiBinary.Split(new byte[] { 1, 0, 0, 2, 0, 3 }, 0);
			Assert.Equal(3, l_Parts.Length);
			Assert.Equal(new byte[] { 1 }, l_Parts[0]);
			Assert.Empty(l_Parts[1]);
			Assert.Equal(new byte[] { 2 }, l_Parts[2]);
			Assert.Null(XiBinary.Split(null, 0));

			Guid l_Guid = Guid.NewGuid();
			// ToGuid accepts a Guid, its string form or its 16-byte array. Any other type, and
			// null, raise InvalidCastException.
			Assert.Equal(l_Guid, XiConvert.ToGuid((object)l_Guid.ToString()));
			Assert.Equal(l_Guid, XiConvert.ToGuid((object)l_Guid));
			Assert.Equal(l_Guid, XiConvert.ToGuid((object)l_Guid.ToByteArray()));
			Assert.Throws<InvalidCastException>(() => XiConvert.ToGuid((object)42));
			Assert.Throws<InvalidCastException>(() => XiConvert.ToGuid((object)null));
			// Each item is followed by one space, including the last.
			Assert.Equal("a b ", XiString.ToString(new string[] { "a", "b" }));
			Assert.Equal(string.Empty, XiString.ToString(null));
		}

		[Fact]
		public void HtmlIsSplitIntoTagsAndText()
		{
			// The parts are 0 "<p>", 1 "Hallo ", 2 "<B>", 3 "Welt", 4 "</b>", 5 "</p>". Passing
			// true to IndexOf makes the match case-insensitive, which is why "<b>" finds "<B>"
			// only then.
			HtmlFragment l_Html = new HtmlDocument("<p>Hallo <B>Welt</b></p>");
			Assert.Equal(5, l_Html.IndexOf("</p>", false));
			Assert.Equal(1, l_Html.IndexOf("Hallo ", false));
			Assert.Equal(-1, l_Html.IndexOf("<b>", false));
			Assert.Equal(2, l_Html.IndexOf("<b>", true));

			// Insert places the text before part 5 and keeps it as one part at that index rather
			// than splitting it into tags.
			l_Html.Insert(5, "<i>!</i>");
			Assert.Equal("<p>Hallo <B>Welt</b><i>!</i></p>", l_Html.Content);
			Assert.Equal(5, l_Html.IndexOf("<i>!</i>", false));

			// A "<" without a closing ">" stays inside the text part, and Content returns the
			// input unchanged.
			HtmlFragment l_Open = new HtmlFragment("<i>a<b");
			Assert.Equal(1, l_Open.IndexOf("a<b", false));
			Assert.Equal("<i>a<b", l_Open.Content);
			// Text containing no tag reports -1 from IndexOf, yet Insert still prepends to its
			// content.
			HtmlFragment l_Leaf = new HtmlFragment("a < b");
			Assert.Equal("a < b", l_Leaf.Content);
			Assert.Equal(-1, l_Leaf.IndexOf("a < b", false));
			l_Leaf.Insert(0, "<b>");
			Assert.Equal("<b>a < b", l_Leaf.Content);
			Assert.Equal(string.Empty, new HtmlFragment(null).Content);
		}

		public enum Shape
		{
			Round,
			Square
		}

		public class Part
		{
			public Part Inner;
			public Part[] Parts;
			public Shape Form;
			public decimal Price;
			public decimal Weight { get; set; }
			public string Name { get; set; }
			/// <summary>
			/// This property is write-only, so reading it through the accessor must fail with "not
			/// readable".
			/// </summary>
			public string Secret { set { } }
			/// <summary>
			/// Maps the element name Special to SpecialPart; the accessor path "Variant:Special"
			/// uses that name to choose the derived type.
			/// </summary>
			[XmlElement("Special", typeof(SpecialPart))]
			public Part Variant;
		}

		public class SpecialPart : Part
		{
		}

		[Fact]
		public void MembersAreReachedByTheirPath()
		{
			Part l_Part = new Part();
			// Missing objects along the path are created, so both Inner levels come into being
			// here.
			UniversalAccessor.SetValue(l_Part, "Inner.Inner.Name", "tief");
			Assert.Equal("tief", l_Part.Inner.Inner.Name);
			Assert.Equal("tief", UniversalAccessor.GetValue(l_Part, "Inner.Inner.Name"));
			// Setting through an array member without an index creates a one-element array.
			// Reading needs an explicit [0].
			UniversalAccessor.SetValue(l_Part, "Parts.Name", "erstes");
			Assert.Equal("erstes", Assert.Single(l_Part.Parts).Name);
			UniversalAccessor.SetValue(l_Part, "Parts.Form", "Square");
			Assert.Equal(Shape.Square, Assert.Single(l_Part.Parts).Form);
			Assert.Equal("erstes", UniversalAccessor.GetValue(l_Part, "Parts[0].Name"));
			UniversalAccessor.SetValue(l_Part, "Form", "Square");
			Assert.Equal(Shape.Square, UniversalAccessor.GetValue(l_Part, "Form"));
			// Strings are converted to the member's type: unparsable text leaves the decimal at 0,
			// and the int 3 becomes 3m.
			UniversalAccessor.SetValue(l_Part, "Price", "12.50");
			Assert.Equal(12.50m, l_Part.Price);
			UniversalAccessor.SetValue(l_Part, "Price", "teuer");
			Assert.Equal(0m, l_Part.Price);
			UniversalAccessor.SetValue(l_Part, "Weight", 3);
			Assert.Equal(3m, l_Part.Weight);
			// Under a culture that uses a decimal comma, "2.5" still gives 2.5, so the conversion
			// does not follow the thread culture. The finally block restores the culture so later
			// tests are unaffected.
			System.Globalization.CultureInfo l_Culture = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
			try
			{
				UniversalAccessor.SetValue(l_Part, "Weight", "2.5");
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = l_Culture;
			}
			Assert.Equal(2.5m, l_Part.Weight);
			UniversalAccessor.SetValue(l_Part, "Variant:Special.Name", "besonders");
			Assert.IsType<SpecialPart>(l_Part.Variant);
			Assert.Equal("besonders", l_Part.Variant.Name);

			// Each failure type has its own message fragment: a missing member, a write-only
			// member, or a null link in the middle of the path.
			Assert.Contains("not found", Assert.ThrowsAny<Exception>(() => UniversalAccessor.GetValue(l_Part, "Missing")).Message);
			Assert.Contains("not found", Assert.ThrowsAny<Exception>(() => UniversalAccessor.SetValue(l_Part, "Missing.Name", "x")).Message);
			Assert.Contains("not found", Assert.ThrowsAny<Exception>(() => UniversalAccessor.SetValue(l_Part, "Missing", "x")).Message);
			Assert.Contains("not readable", Assert.ThrowsAny<Exception>(() => UniversalAccessor.GetValue(l_Part, "Secret")).Message);
			Assert.Contains("is null", Assert.ThrowsAny<Exception>(() => UniversalAccessor.GetValue(new Part(), "Inner.Name")).Message);
			Assert.Throws<ArgumentNullException>(() => UniversalAccessor.SetValue(null, "Name", "x"));
		}

		[Fact]
		public void ObjectsAreCreatedByTheirTypeName()
		{
			Assert.IsType<SimpleConfig>(UniversalFactory.CreateObject(typeof(SimpleConfig).AssemblyQualifiedName));
			// A name whose version differs from the loaded assembly still resolves.
			Assert.IsType<SimpleConfig>(UniversalFactory.CreateObject("AlleLio.Base.SimpleConfig, AlleLio, Version=99.0.0.0, Culture=neutral, PublicKeyToken=null"));
			// The extra argument is passed to the constructor.
			Uri l_Uri = Assert.IsType<Uri>(UniversalFactory.CreateObject(typeof(Uri).AssemblyQualifiedName, "http://example.com/"));
			Assert.Equal("example.com", l_Uri.Host);
			// Unresolvable names and a null type yield null instead of throwing.
			Assert.Null(UniversalFactory.CreateObject("No.Such.Type, NoSuchAssembly"));
			Assert.Null(UniversalFactory.CreateObject("No.Such.Type, NoSuchAssembly", "x"));
			Assert.Null(UniversalFactory.CreateObject((Type)null));

			Assert.IsType<SimpleConfigSectionHandler>(UniversalFactory.CreateSectionHandler(typeof(SimpleConfigSectionHandler).AssemblyQualifiedName));
			// A type that is not a section handler is rejected, and its full name appears in the
			// message.
			Exception l_Error = Assert.ThrowsAny<Exception>(() => UniversalFactory.CreateSectionHandler(typeof(SimpleConfig).AssemblyQualifiedName));
			Assert.Contains(typeof(SimpleConfig).AssemblyQualifiedName, l_Error.Message);
		}

		/// <summary>
		/// Unique per call, so test runs do not see each other's files; nothing is created here.
		/// </summary>
		private static string NewFolder()
		{
			return Path.Combine(Path.GetTempPath(), "AlleLioTests", Guid.NewGuid().ToString("N"));
		}

		[Fact]
		public void FilesAreReadWrittenAndDownloaded()
		{
			string l_Folder = NewFolder();
			string l_Bytes = Path.Combine(l_Folder, "a", "bytes.bin");
			// Writing creates the missing subfolder "a".
			IO.File.WriteContent(l_Bytes, new byte[] { 1, 2, 3 });
			Assert.Equal(new byte[] { 1, 2, 3 }, new IO.File(l_Bytes).Content);
			Assert.Equal(l_Bytes, new IO.File(l_Bytes).Name);
			MemoryStream l_Stream = new MemoryStream(new byte[] { 4, 5 });
			// The stream sits at its end, yet both bytes are written, so WriteContent reads the
			// stream from its start.
			l_Stream.Position = 2;
			string l_FromStream = Path.Combine(l_Folder, "b", "stream.bin");
			IO.File.WriteContent(l_FromStream, l_Stream);
			Assert.Equal(new byte[] { 4, 5 }, IO.File.GetContent(l_FromStream));
			// Null content leaves the existing three bytes untouched, and a null path reads as
			// null.
			IO.File.WriteContent(l_Bytes, (byte[])null);
			Assert.Equal(3, IO.File.GetContent(l_Bytes).Length);
			Assert.Null(IO.File.GetContent(null));

			string l_Text = Path.Combine(l_Folder, "text.txt");
			IO.File.WriteString(l_Text, "Grüße");
			// WriteString starts the file with a UTF-8 byte order mark. Reading with iso-8859-1
			// still returns the text, and plain Latin-1 bytes without a mark read back correctly
			// too.
			Assert.Equal(0xEF, IO.File.GetContent(l_Text)[0]);
			Assert.Equal("Grüße", IO.File.GetContentString(l_Text, "iso-8859-1"));
			System.IO.File.WriteAllBytes(l_Text, Encoding.GetEncoding("iso-8859-1").GetBytes("Grüße"));
			Assert.Equal("Grüße", IO.File.GetContentString(l_Text, "iso-8859-1"));

			string l_Xml = Path.Combine(l_Folder, "data.xml");
			// Whitespace between elements is dropped on the round trip. A null path reads as an
			// empty string.
			IO.File.WriteXmlContent(l_Xml, "<a>\n  <b>1</b>\n</a>");
			Assert.Equal("<a><b>1</b></a>", IO.File.GetXmlContent(l_Xml));
			Assert.Equal(string.Empty, IO.File.GetXmlContent(null));
			// Messages are joined from outer to inner with " >> ".
			IO.File.WriteException(l_Text, new Exception("außen", new Exception("innen")));
			Assert.Equal("außen >> innen", IO.File.GetContentString(l_Text, "utf-8"));

			// The variable must hold a base address ending in a slash, and the served file must
			// contain exactly this line.
			string l_Url = Environment.GetEnvironmentVariable("ALLELIO_TEST_HTTP") + "hello.txt";
			Assert.Equal("served by python3 -m http.server\n", Encoding.ASCII.GetString(IO.File.GetContent(l_Url)));
			// Port 0 picks a free port. The listener never answers, so a 500 ms download must end
			// in TimeoutException.
			TcpListener l_Silent = new TcpListener(IPAddress.Loopback, 0);
			l_Silent.Start();
			try
			{
				Assert.Throws<TimeoutException>(() => IO.File.GetContent("http://" + l_Silent.LocalEndpoint + "/", 500));
			}
			finally
			{
				l_Silent.Stop();
			}

			IO.File l_File = new IO.File();
			l_File.Name = "settings.bin";
			l_File.Content = new byte[] { 0, 255 };
			// Setting Mode again replaces the entry, so only "slow" remains in the XML.
			l_File.SetConfigValue("Mode", "fast");
			l_File.SetConfigBoolValue("Active", true);
			l_File.SetConfigValue("Mode", "slow");
			string l_Outer = l_File.GetOuterXml();
			// Content is serialized as Base64, and each setting becomes a Configuration element
			// keyed by its Key attribute.
			Assert.Contains("<Content>AP8=</Content>", l_Outer);
			Assert.Contains("<Configuration Key=\"Mode\">slow</Configuration>", l_Outer);
			Assert.DoesNotContain("fast", l_Outer);
			// Create rebuilds a File either from the XML string or from a parsed element.
			IO.File l_Copy = IO.File.Create(l_Outer);
			Assert.Equal(new byte[] { 0, 255 }, l_Copy.Content);
			Assert.Equal("slow", l_Copy.GetConfigValue("Mode"));
			Assert.True(l_Copy.GetConfigBoolValue("Active"));
			XmlDocument l_Document = new XmlDocument();
			l_Document.LoadXml(l_Outer);
			Assert.Equal("settings.bin", IO.File.Create(l_Document.DocumentElement).Name);
			// A missing key names itself in the error, an empty key throws ArgumentNullException,
			// and a non-boolean value throws FormatException.
			Assert.Contains("Missing", Assert.ThrowsAny<Exception>(() => l_Copy.GetConfigValue("Missing")).Message);
			Assert.Throws<ArgumentNullException>(() => l_Copy.GetConfigValue(""));
			Assert.Throws<FormatException>(() => l_Copy.GetConfigBoolValue("Mode"));
		}

		[Fact]
		public void MethodsRunWithATimeout()
		{
			bool l_Ran = false;
			// Process runs the delegate within the given milliseconds. An exception from the
			// delegate surfaces with its own type, and overrunning the limit gives
			// TimeoutException.
			SafeProcessor.Process(delegate { l_Ran = true; }, 5000);
			Assert.True(l_Ran);
			Assert.Throws<InvalidOperationException>(() => SafeProcessor.Process(delegate { throw new InvalidOperationException(); }, 5000));
			Assert.Throws<TimeoutException>(() => SafeProcessor.Process(delegate { Thread.Sleep(2000); }, 100, false));
		}

		[Fact]
		public void DynamicResultReportsItsState()
		{
			// Before Initialize there is no wrapped result, so the state and the wait handle are
			// null.
			DynamicResult l_Result = new DynamicResult();
			Assert.Null(l_Result.AsyncState);
			Assert.False(l_Result.CompletedSynchronously);
			Assert.Null(l_Result.AsyncWaitHandle);
			bool l_Completed = false;
			// The handler receives the result itself as its argument and already sees IsCompleted
			// set.
			l_Result.Changed += delegate(object position) { l_Completed = l_Result.IsCompleted && position == l_Result; };
			l_Result.SetCompleted();
			Assert.True(l_Completed);

			Func<int> l_Work = () => 42;
			// Delegate BeginInvoke supplies a real IAsyncResult, and waiting first ensures it has
			// completed before wrapping.
			IAsyncResult l_Wrapped = l_Work.BeginInvoke(null, "Zustand");
			l_Wrapped.AsyncWaitHandle.WaitOne();
			// Initialize passes the wrapped result's state and synchronous flag through, together
			// with the very same wait handle.
			l_Result.Initialize(l_Wrapped);
			Assert.Equal("Zustand", l_Result.AsyncState);
			Assert.Equal(l_Wrapped.CompletedSynchronously, l_Result.CompletedSynchronously);
			Assert.Same(l_Wrapped.AsyncWaitHandle, l_Result.AsyncWaitHandle);
			// EndInvoke completes the delegate call that BeginInvoke started.
			l_Work.EndInvoke(l_Wrapped);
		}

		/// <summary>
		/// Counts the calls that SerializedXmlDocument makes.
		/// </summary>
		private class CountingDocument : SerializedXmlDocument
		{
			/// <summary>
			/// Each override increments its counter.
			/// </summary>
			public int Serialized;
			public int Deserialized;

			public override void Serialize()
			{
				Serialized++;
			}

			public override void Deserialize()
			{
				Deserialized++;
			}
		}

		[Fact]
		public void TextIsEncodedAndSerialized()
		{
			// Encoding is deterministic, so the same text always gives the same string. Empty
			// input encodes to null, and null decodes to null.
			string l_First = SimpleTripleDes.Encode("Passwort 1");
			string l_Second = SimpleTripleDes.Encode("Passwort 1");
			Assert.NotEqual("Passwort 1", l_First);
			Assert.Equal(l_First, l_Second);
			Assert.Equal("Passwort 1", SimpleTripleDes.Decode(l_Second));
			Assert.Equal("Passwort 1", SimpleTripleDes.Decode(l_First));
			Assert.Null(SimpleTripleDes.Encode(""));
			Assert.Null(SimpleTripleDes.Decode(null));

			XmlSerializer l_Serializer = new XmlSerializer(typeof(Processing.Configuration));
			Processing.Configuration l_Entry = new Processing.Configuration();
			l_Entry.Key = "k";
			l_Entry.Value = "v";
			// GetOuterXml returns the whole element with its Key attribute, while GetInnerXml
			// returns only the text inside it.
			string l_Outer = Serializer.GetOuterXml(l_Entry, l_Serializer);
			Assert.StartsWith("<Configuration ", l_Outer);
			Assert.Contains(" Key=\"k\"", l_Outer);
			Assert.EndsWith(">v</Configuration>", l_Outer);
			Assert.Equal("v", Serializer.GetInnerXml(l_Entry, l_Serializer));

			CountingDocument l_Document = new CountingDocument();
			// LoadXml triggers Deserialize once. After Save the test expects two Serialize calls
			// in total.
			l_Document.LoadXml("<a/>");
			Assert.Equal(1, l_Document.Deserialized);
			Assert.Equal("<a />", l_Document.OuterXml);
			l_Document.Save(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml"));
			Assert.Equal(2, l_Document.Serialized);

			// Resources are read from AlleLio.Tests.Text in this assembly; an unknown key comes
			// back as the key itself.
			XiResourceManager l_Resources = new XiResourceManager("AlleLio.Tests.Text", typeof(UtilityTests).Assembly);
			Assert.Equal("Hallo Welt", l_Resources.Get("Greeting"));
			Assert.Equal("Hallo Welt", l_Resources.GetString("Greeting"));
			Assert.Equal("Unknown", l_Resources.Get("Unknown"));

			// This call is only checked to run without throwing.
			MemoryManagement.FlushMemory();
		}
	}
}
