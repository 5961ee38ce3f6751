using System.Text.Json;
using SolreLia.Models;
using Xunit;

namespace SolreLia.Tests;

public sealed class ModelTests
{
    /// <summary>
    /// Web defaults use camelCase names and read them in any case, so a snake_case name has to come
    /// from the model itself.
    /// </summary>
    private static readonly JsonSerializerOptions WebOptions = new(JsonSerializerDefaults.Web);

    [Fact]
    public void EachLineBreakModeRoundTripsThroughItsName()
    {
        foreach (var mode in Enum.GetValues<LineBreakMode>())
        {
            // ToValue and ToLineBreakMode must stay inverses for every member, including any added
            // later.
            Assert.Equal(mode, mode.ToValue().ToLineBreakMode());
        }
    }

    [Theory]
    [InlineData("Alt_Enter", LineBreakMode.AltEnter)]
    [InlineData(null, LineBreakMode.Enter)]
    [InlineData("tab", LineBreakMode.Enter)]
    public void LineBreakModeNamesIgnoreCaseAndDefaultToEnter(string? name, LineBreakMode expected)
    {
        // Null and unknown names both fall back to Enter, and "Alt_Enter" matches despite its
        // casing.
        Assert.Equal(expected, name.ToLineBreakMode());
    }

    [Fact]
    public void ExecuteSequenceMessageReadsFromCamelCaseJson()
    {
        const string json = """
            {"type":"execute_sequence","requestId":"r1","deviceName":"phone","sentAt":"2026-12-13T10:00:00+09:00",
             "lineBreakMode":"shift_enter","sequence":[{"type":"key","key":"a","modifiers":["ctrl"]},{"type":"wait","ms":50}]}
            """;

        var message = JsonSerializer.Deserialize<ExecuteSequenceMessage>(json, WebOptions)!;

        Assert.Equal("r1", message.RequestId);
        Assert.Equal("phone", message.DeviceName);
        // DateTimeOffset equality compares instants, so this checks the moment rather than the
        // kept offset.
        Assert.Equal(new DateTimeOffset(2026, 12, 13, 10, 0, 0, TimeSpan.FromHours(9)), message.SentAt);
        Assert.Equal(LineBreakMode.ShiftEnter, message.LineBreakMode.ToLineBreakMode());
        Assert.Equal(["ctrl"], message.Sequence[0].Modifiers!);
        Assert.Equal(50, message.Sequence[1].Ms);
    }

    [Fact]
    public void FileTransferSuccessResponseWritesSavedFileNameInSnakeCase()
    {
        var response = new FileTransferSuccessResponse { RequestId = "r2", Status = "ok", SavedFileName = "photo (1).jpg" };

        using var json = JsonDocument.Parse(JsonSerializer.Serialize(response, WebOptions));

        // Only this name is snake_case while requestId stays camelCase, so the model renames this
        // one property.
        Assert.Equal("photo (1).jpg", json.RootElement.GetProperty("saved_file_name").GetString());
        Assert.Equal("r2", json.RootElement.GetProperty("requestId").GetString());
    }
}
