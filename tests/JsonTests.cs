/*
 * Checks that JSON.Parse gives back compact text unchanged through ToString, reads by key and
 * index, and throws on truncated input.
 */
using System.Text.Json;
using SimpleJSON;
using Xunit;

public class JsonTests {
	[Fact]
	public void ParseReadsByKeyAndIndexAndRefusesMalformedText() {
		JSONNode n = JSON.Parse("{\"parts\":[\"ball\",\"fun\"],\"count\":2}");
		Assert.Equal("{\"parts\":[\"ball\",\"fun\"],\"count\":2}", n.ToString());
		Assert.Equal("2", n["count"].ToString());
		// String values print with their quotes, unlike the number above.
		Assert.Equal("\"fun\"", n["parts"][1].ToString());
		Assert.ThrowsAny<JsonException>(() => JSON.Parse("{\"parts\":["));
	}
}
