/*
 * Checks that ToJson writes nested records with keys in first-insertion order, escaped strings,
 * numbers, booleans, and an empty JsonData as null.
 */
using NBJson;
using Xunit;

public class JsonDataTests
{
    [Fact]
    public void ToJsonWritesNestedRecordsInOrderWithEscapes()
    {
        JsonData snake = new JsonData();
        snake["name"] = "a \"b\"\\\n\u0001";
        snake["x"] = 0.6f;
        JsonData ret = new JsonData();
        ret["status"] = "blocking";
        ret["0"] = snake;
        ret["big"] = 5000000000L;
        ret["dead"] = false;
        ret["none"] = new JsonData();
        // Reassigning an existing key replaces its value but keeps its first position, so "status"
        // stays first with 0.
        ret["status"] = 0;

        Assert.Equal("{\"status\":0,\"0\":{\"name\":\"a \\\"b\\\"\\\\\\n\\u0001\",\"x\":0.6},\"big\":5000000000,\"dead\":false,\"none\":null}", ret.ToJson());
    }
}
