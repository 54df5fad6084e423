/*
 * Checks that DllResource returns the stored text, non-ASCII included, for each id present in a
 * compiled string table, and null for ids that the table lacks.
 */
using System;
using System.IO;
using Xunit;

namespace AlleLio.Tests
{
	public class DllResourceTests
	{
		[Fact]
		public void StringTableIsReadById()
		{
			// strings.dll holds the table of tests/strings.rc; test.sh builds it into ALLELIO_TEST_DATA.
			DllResource l_Strings = new DllResource(Path.Combine(Environment.GetEnvironmentVariable("ALLELIO_TEST_DATA"), "strings.dll"));
			Assert.Equal("First", l_Strings.GetValue(1));
			Assert.Equal("Second", l_Strings.GetValue(2));
			Assert.Equal("Second block", l_Strings.GetValue(17));
			Assert.Equal("Grüße aus Köln", l_Strings.GetValue(100));
			Assert.Equal("Far away", l_Strings.GetValue(4000));
			Assert.Null(l_Strings.GetValue(3));
			// Id 16 shares a block of sixteen ids with 17, yet has no string of its own.
			Assert.Null(l_Strings.GetValue(16));
			Assert.Null(l_Strings.GetValue(65535));
		}
	}
}
