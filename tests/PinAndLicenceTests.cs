using System.Net;
using KaizenMobileTimer.Models;
using KaizenMobileTimer.Services;

namespace KaizenMobileTimer.Tests;

public class PinAndLicenceTests : PhoneTest
{
    [Fact]
    public void Changed_pin_is_the_one_the_lock_accepts()
    {
        // Fields 1 to 3 hold the current PIN, the new PIN and its confirmation.
        var screen = Do("tap Settings", "type 1 1234", "type 2 4321", "type 3 4321", "tap Save");
        Assert.Contains("PIN changed.", screen);
        // After saving, the current-PIN field is cleared.
        Assert.Contains("[1] Current PIN: \n", screen);
        Assert.DoesNotContain("still using the default PIN", screen);
        Assert.Contains("<Start>", Do("tap Back"));

        StartCountdown(1);
        Assert.DoesNotContain("Default PIN", Do("wait 1.5"));
        // The former default PIN is now refused.
        Assert.Contains("Incorrect PIN. Try again.", Do("type 1 1234", "tap OK"));
        Assert.Contains("<Start>", Do("type 1 4321", "tap OK"));
    }

    [Fact]
    public void Pin_change_needs_the_current_pin_four_digits_and_a_matching_confirmation()
    {
        Do("tap Settings");
        Assert.Contains("Current PIN is incorrect.", Do("type 1 0000", "type 2 4321", "type 3 4321", "tap Save"));
        // "12a4" has four characters but not four digits.
        Assert.Contains("New PIN must be exactly 4 digits.", Do("type 1 1234", "type 2 12a4", "type 3 12a4", "tap Save"));
        // Field 1 still holds 1234 from the previous command, so only the mismatch fails. After
        // all three failures the default PIN is unchanged.
        Assert.Contains("New PIN and confirmation do not match.", Do("type 2 4321", "type 3 4322", "tap Save"));
        Assert.True(Get<IPinService>().IsUsingDefaultPin());
    }

    [Fact]
    public void About_shows_the_licence_and_refuses_an_empty_key()
    {
        var screen = Do("tap Settings", "tap About");
        Assert.Contains("KaizenTimer 1.0", screen);
        Assert.Contains($"Device ID: {Get<ILicenseService>().GetDeviceId()}", screen);
        Assert.Contains("Licence: Free", screen);
        Assert.Contains("Free starts left: 10 of 10", screen);
        Assert.Contains("Please enter a licence key.", Do("tap Activate"));
    }

    [Fact]
    public async Task Activation_posts_the_payload_and_each_answer_sets_its_status()
    {
        var server = new LicenceServer();
        // This is a separate instance that talks to the fake server instead of the network.
        var license = new LicenseService(new HttpClient(server));
        // A whitespace-only key is refused before any request is sent.
        Assert.Equal((false, "Please enter a licence key."), await license.ActivateLicense(" "));
        Assert.Empty(server.Requests);

        Assert.Equal((false, "Licence not accepted: Invalid."), await license.ActivateLicense("ABC-123"));
        Assert.Equal(LicenseStatus.Free, license.Status);
        var (uri, body) = Assert.Single(server.Requests);
        Assert.Equal(LicenseConstants.AzFnProductActivation, uri);
        // The payload sends a null email and the fields in this order.
        Assert.Contains($"\"LicenseKey\":\"ABC-123\",\"EmailId\":null,\"UniqueId\":\"{license.GetDeviceId()}\",\"ProductName\":\"KaizenTimer\",\"ProductInstalledVersion\":\"1.0\"", body);

        server.Reply = "Expired";
        Assert.Equal((false, "This licence has expired."), await license.ActivateLicense("K"));
        // An expired licence still allows the timer to start here.
        Assert.True(license.CanActivateTimer);
        server.Status = HttpStatusCode.InternalServerError;
        // A server error leaves the status from the previous answer, Expired.
        Assert.Equal((false, "Activation failed: the server answered 500."), await license.ActivateLicense("K"));
        Assert.Equal(LicenseStatus.Expired, license.Status);
        (server.Status, server.Reply) = (HttpStatusCode.OK, "Blocked");
        Assert.Equal((false, "This licence has been blocked."), await license.ActivateLicense("K"));
        // The app's own Start is refused after the blocked answer, so that status outlives this
        // instance.
        Assert.Contains("All 10 free starts are used.", Do("tap Start"));
    }

    [Fact]
    public void Stats_count_each_finished_countdown()
    {
        // 3900 s is 1h 05m, and adding the 1 s session still shows 1h 05m across 2 sessions.
        Get<IStatsService>().RecordSession(3900);
        Do("tap Allow overlay", "tap Allow");
        StartCountdown(1);
        var screen = Do("wait 1.5", "type 1 1234", "tap UNLOCK");
        Assert.Contains("All time: 2 sessions, 1h 05m", screen);
        Assert.Contains("This week: 2 sessions, 1h 05m", screen);
    }

    /// <summary>Answers every licence call with the same reply, keeping what was posted.</summary>
    private class LicenceServer : HttpMessageHandler
    {
        public HttpStatusCode Status = HttpStatusCode.OK;
        public string Reply = "Invalid";
        public List<(string Uri, string Body)> Requests { get; } = [];

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Requests.Add((request.RequestUri!.ToString(), await request.Content!.ReadAsStringAsync(cancellationToken)));
            // The reply body carries only responseResult.
            return new HttpResponseMessage(Status) { Content = new StringContent($"{{\"responseResult\":\"{Reply}\"}}") };
        }
    }
}
