// The backend stand-in: serves the routes the app's ApiService calls, over the in-memory Store.
// Run: dotnet run --project stubs/ApiServer -- --urls http://127.0.0.1:5080
// User routes take "Authorization: Bearer <access token>", /device/ routes the device's auth code.
// Errors answer 400 with {ResponseStatus, ResponseCode, ResponseMessage}; an expired access token
// answers 401 with the WWW-Authenticate value PublicApiClient refreshes on.
using System.Globalization;
using System.Web;
using PublicApi.Domain.DTOs.Achievement;
using PublicApi.Domain.DTOs.Authentication;
using PublicApi.Domain.DTOs.Device;
using PublicApi.Domain.DTOs.Leaderboard;
using PublicApi.Domain.DTOs.Main;
using PublicApi.Domain.DTOs.Music;
using PublicApi.Domain.DTOs.PlatformListening;
using PublicApi.Domain.DTOs.Profile;
using PublicApi.Domain.DTOs.Referral;
using PublicApi.Domain.DTOs.Statistic;
using PublicApi.Domain.DTOs.Withdrawal;
using PrivateApi.Domain.DTOs.InstanceState;
using PrivateApi.Domain.DTOs.Playlist;
using PrivateApi.Domain.DTOs.Track;

namespace ApiServer;

public static class Server
{
    public static void Main(string[] args) => Create(args).Run();

    static IResult Fail(int code, string message) =>
        Results.Json(new { ResponseStatus = "error", ResponseCode = code, ResponseMessage = message }, statusCode: 400);

    static Account Me(HttpContext c) => (Account)c.Items["account"];

    static IResult Unauthorized(HttpContext c, string value)
    {
        c.Response.Headers.WWWAuthenticate = value;
        return Results.StatusCode(401);
    }

    static TrackDTO ToTrack(Track t) =>
        new TrackDTO { Id = t.Id, PlatformTitle = t.StreamingPlatformTitle, Uri = t.Uri, Title = t.Title, Artist = t.Artist, AlbumTitle = t.AlbumTitle };

    /// <summary>Builds the server; a test may pass "--urls http://127.0.0.1:0", start it and read app.Urls.</summary>
    public static WebApplication Create(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
        var app = builder.Build();
        var store = new Store(app.Configuration);
        var seed = store.Seed;
        var gate = new SemaphoreSlim(1);

        // One request at a time over the store; resolves the bearer into the account (and device).
        app.Use(async (c, next) =>
        {
            await gate.WaitAsync();
            try
            {
                var path = c.Request.Path.Value;
                var token = c.Request.Headers.Authorization.ToString().Replace("Bearer ", "").Trim();
                if (path.StartsWith("/device/"))
                {
                    var device = store.Devices.Values.FirstOrDefault(d => d.Code == token);
                    if (device == null) { await Unauthorized(c, "Bearer error=\"invalid_token\"").ExecuteAsync(c); return; }
                    c.Items["device"] = device;
                    c.Items["account"] = store.Accounts[device.AccountId];
                }
                else if (path != "/auth")
                {
                    if (!store.AccessTokens.TryGetValue(token, out var access)) { await Unauthorized(c, "Bearer error=\"invalid_token\"").ExecuteAsync(c); return; }
                    if (access.Expires <= DateTime.UtcNow)
                    {
                        await Unauthorized(c, "Bearer error=\"invalid_token\", error_description=\"The token is expired\"").ExecuteAsync(c);
                        return;
                    }
                    c.Items["account"] = store.Accounts[access.AccountId];
                }
                await next(c);
            }
            finally { gate.Release(); }
        });

        // Sign-up and sign-in in one call, Google sign-in, and the refresh of an access token.
        app.MapPost("/auth", (AuthenticationRequestDTO r) =>
        {
            Account account;
            switch (r.GrantType)
            {
                case "refresh_token":
                    if (r.RefreshToken == null || !store.RefreshTokens.TryGetValue(r.RefreshToken, out var id)) return Fail(1401, "Invalid refresh token");
                    return Results.Ok(store.Issue(store.Accounts[id], r.RefreshToken));
                case "google":
                    // The Google sign-in stand-in's token: "google:" + account + ":" + client id.
                    var parts = (r.Password ?? "").Split(':');
                    if (parts.Length != 3 || parts[0] != "google" || parts[1] == "" || parts[2] == "") return Fail(1401, "Invalid Google token");
                    account = store.Find(parts[1]) ?? store.Create(parts[1], null);
                    break;
                default:
                    if (string.IsNullOrWhiteSpace(r.Login) || !r.Login.Contains('@') || string.IsNullOrEmpty(r.Password)) return Fail(1400, "Enter an email and a password");
                    account = store.Find(r.Login) ?? store.Create(r.Login, r.Password);
                    if (account.Password != r.Password) return Fail(1414, "This email is registered with another password");
                    break;
            }
            return Results.Ok(store.Issue(account, null));
        });

        app.MapPost("/auth/device", (HttpContext c, RegisterRequestDTO r) =>
        {
            if (string.IsNullOrWhiteSpace(r.AndroidId)) return Fail(1400, "The device id is empty");
            var me = Me(c);
            if (store.Devices.TryGetValue(r.AndroidId, out var device) && device.AccountId != me.Id)
            {
                var owner = store.Accounts[device.AccountId];
                return Fail(1701, $"This device is registered to another account {{email={owner.Email}, id={owner.Id}}}");
            }
            device ??= store.Devices[r.AndroidId] = new Device { Id = r.AndroidId, AccountId = me.Id, Code = Store.NewToken() };
            return Results.Ok(new InstanceAuthResponseDTO { AuthCode = device.Code });
        });

        app.MapPut("/auth/password", (HttpContext c, ChangePasswordRequestDTO r) =>
        {
            if (string.IsNullOrEmpty(r.NewPassword)) return Fail(1400, "The new password is empty");
            if (r.NewPassword != r.RepeatNewPassword) return Fail(1400, "The passwords do not match");
            Me(c).Password = r.NewPassword;
            return Results.Ok("The password is changed");
        });

        app.MapGet("/main", (HttpContext c, string version) =>
        {
            var me = Me(c);
            var today = DateTime.UtcNow.Date;
            var main = new MainInfoViewDTO
            {
                TotalBalance = me.Balance,
                Level = store.Level(me),
                IsVpn = me.Geo != null && Store.IsVpn(me.Geo, store.Setting("VpnFraudScore", 75)),
                PlatfromTodayDurations = seed.PlatformTitles.Select(p => new PlatfromTodayDurationDTO
                {
                    PlatformTitle = p,
                    TodayDurationInMinutes = me.Seconds.GetValueOrDefault((p, today)) / 60
                }).ToList()
            };
            if (Version.TryParse(version, out var v) && v < Version.Parse(app.Configuration["LatestVersion"] ?? "1.0.0"))
            {
                main.ClientMessage = seed.UpdateMessage;
                main.NewVersionUrl = seed.NewVersionUrl;
                main.ForceUpdate = v < Version.Parse(app.Configuration["MinVersion"] ?? "1.0.0");
            }
            return main;
        });

        app.MapGet("/profile", (HttpContext c) =>
        {
            var me = Me(c);
            return new ProfileInfoViewDTO
            {
                Username = me.Username,
                Email = me.Email,
                ReferrerName = me.ReferrerId is int id ? store.Accounts[id].Username : null
            };
        });

        app.MapPut("/profile", (HttpContext c, ProfileDTO r) =>
        {
            var me = Me(c);
            if (!string.IsNullOrEmpty(r.ReferralCode) && store.Link(me, r.ReferralCode) is string error) return Fail(1501, error);
            if (!string.IsNullOrWhiteSpace(r.Username)) me.Username = r.Username.Trim();
            return Results.Ok(new ProfileDTO { Username = me.Username, ReferralCode = me.ReferralCode });
        });

        app.MapPost("/referrer", (HttpContext c, ReferralCodeRequestDTO r) =>
        {
            var me = Me(c);
            if (store.Link(me, r.ReferralCode) is string error) return Fail(1501, error);
            return Results.Ok(new ReferrerDTO { Username = store.Accounts[me.ReferrerId.Value].Username });
        });

        app.MapGet("/referral", (HttpContext c) =>
        {
            var me = Me(c);
            return Results.Ok(new
            {
                me.ReferralCode,
                ReferralLink = $"{c.Request.Scheme}://{c.Request.Host}/r/{me.ReferralCode}",
                ReferralUsers = store.Accounts.Values.Where(a => a.ReferrerId == me.Id)
                    .Select(a => new { a.Username, CodeActiveDate = a.ReferredAt, ObtainedLevel = a.ReferralRewarded })
            });
        });

        app.MapGet("/tracks", (HttpContext c) => store.Tracks.Where(t => t.OwnerId == Me(c).Id).ToList());

        // A track is added by its address on a platform; the stand-in reads title, artist, album
        // and genre from the address's query (e.g. ?title=..&artist=..&album=..&genre=Rock).
        app.MapPost("/tracks", (HttpContext c, AddTracksRequestDTO r) =>
        {
            var me = Me(c);
            var uris = (r.Uris ?? []).Select(u => Uri.TryCreate(u?.Trim(), UriKind.Absolute, out var uri) ? uri : null).ToList();
            if (uris.Count == 0 || uris.Any(u => u == null || !seed.PlatformHosts.ContainsKey(u.Host)))
                return Fail(1801, "The track address is not one of a supported platform");
            foreach (var uri in uris.Where(u => !store.Tracks.Any(t => t.OwnerId == me.Id && t.Uri == u.ToString())))
            {
                var query = HttpUtility.ParseQueryString(uri.Query);
                var platform = seed.PlatformHosts[uri.Host];
                var identificator = uri.Segments.Last().Trim('/');
                store.Tracks.Add(new Track
                {
                    Id = store.NextId(), OwnerId = me.Id, Uri = uri.ToString(), Identificator = identificator,
                    StreamingPlatformTitle = platform, StreamingPlatformId = Array.IndexOf(seed.PlatformTitles, platform) + 1,
                    Title = query["title"] ?? identificator, Artist = query["artist"], AlbumTitle = query["album"], Genre = query["genre"]
                });
            }
            return Results.Ok("The tracks are added");
        });

        app.MapGet("/tariff-plans", () => seed.TariffPlans);

        app.MapGet("/campaigns", (HttpContext c) => store.Campaigns.Where(k => k.OwnerId == Me(c).Id).Select(k => new PromoteCampaignDTO
        {
            Id = k.Id, CreatedUtcDate = k.Created, LastUpdateUtcDate = k.Updated, Status = k.Status,
            TrackTitle = k.Track.Title, Artist = k.Track.Artist, AlbumTitle = k.Track.AlbumTitle, PlatformTitle = k.Track.StreamingPlatformTitle,
            CurrentListeningCount = k.Count, PointsUsed = k.PointsUsed, ImageUrl = k.Track.ImageUrl
        }).ToList());

        app.MapPost("/campaigns", (HttpContext c, CreatePromoteCampaignRequestDTO r) =>
        {
            var me = Me(c);
            var track = store.Tracks.FirstOrDefault(t => t.Id == r.ArtistStreamedTrackId && t.OwnerId == me.Id);
            var plan = seed.TariffPlans.FirstOrDefault(p => p.Id == r.PromoteTariffPlanId);
            if (track == null || plan == null) return Fail(1801, "Unknown track or tariff plan");
            if (plan.PlatformTitle != track.StreamingPlatformTitle) return Fail(1802, $"This plan promotes tracks on {plan.PlatformTitle}");
            if (me.Balance < plan.Points) return Fail(1601, $"Not enough points: the plan costs {plan.Points}, the balance is {me.Balance}");
            me.Ledger.Add(new Entry(DateTime.UtcNow, "Campaign", -plan.Points));
            store.Campaigns.Add(new Campaign
            {
                Id = store.NextId(), OwnerId = me.Id, Track = track, ListeningCount = plan.ListeningCount, PointsUsed = plan.Points,
                PointsPerListening = Math.Round(plan.Points / plan.ListeningCount, 2), Created = DateTime.UtcNow, Updated = DateTime.UtcNow
            });
            return Results.Ok("The campaign is started");
        });

        app.MapGet("/achievements", (HttpContext c) =>
        {
            var me = Me(c);
            var level = store.Level(me);
            var today = DateTime.UtcNow.Date;
            var monday = today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
            return new AchievementInfoViewDTO
            {
                Level = level,
                PointsForNextLevel = level < seed.LevelPoints.Length ? seed.LevelPoints[level] - me.Earned : null,
                CurrentWeekActivity = Enumerable.Range(0, 7).Select(i => new DayActivityDTO
                {
                    Day = monday.AddDays(i).ToString("ddd", CultureInfo.InvariantCulture),
                    HasActivity = me.ActiveDays.Contains(monday.AddDays(i))
                }).ToList(),
                Achievements = me.Achievements.Select(n => new AchievementDTO { SystemName = n, IsReceived = true, ReceivedBonus = (int)store.Bonus(n) }).ToList()
            };
        });

        app.MapGet("/bonuses", () => seed.Bonuses);

        app.MapGet("/withdrawal-types", () => seed.WithdrawalTypes);

        app.MapPost("/withdrawals", (HttpContext c, RequestWithdrawalDTO r) =>
        {
            var me = Me(c);
            var type = seed.WithdrawalTypes.FirstOrDefault(w => w.PaymentSystemTitle == r.PaymentSystemTitle);
            if (type == null) return Fail(1801, "Unknown payment system");
            if (r.Amount <= 0) return Fail(1400, "The amount must be above zero");
            var points = Math.Round(r.Amount * type.Points / type.Amount, 2);
            if (points > me.Balance) return Fail(1601, $"Not enough points: {points} needed, the balance is {me.Balance}");
            me.Ledger.Add(new Entry(DateTime.UtcNow, "Withdrawal", -points));
            me.Withdrawals.Add(new Withdrawal(DateTime.UtcNow, type.PaymentSystemTitle, r.Amount));
            store.Settle(me);
            return Results.Ok("The withdrawal is requested");
        });

        // Omitted bounds mean no bound; a request is paid after the ProcessingSeconds setting.
        app.MapGet("/withdrawals", (HttpContext c, string from, string to) => Me(c).Withdrawals
            .Where(w => !DateTime.TryParse(from, CultureInfo.InvariantCulture, out var f) || w.UtcDate >= f)
            .Where(w => !DateTime.TryParse(to, CultureInfo.InvariantCulture, out var t) || w.UtcDate < t.Date.AddDays(1))
            .Select(w => new
            {
                w.UtcDate, w.PaymentSystemTitle, w.Amount,
                Status = (DateTime.UtcNow - w.UtcDate).TotalSeconds >= store.Setting("ProcessingSeconds", 60) ? "completed" : "pending"
            }).ToList());

        app.MapGet("/statistic", (HttpContext c, DateTime from, DateTime to) => new StatisticInfoViewDTO
        {
            StatisticItems = Me(c).Ledger.Where(e => e.Points > 0 && e.Date.Date >= from.Date && e.Date.Date <= to.Date)
                .GroupBy(e => e.Title).Select(g => new StatisticItemDTO
                {
                    Title = g.Key,
                    PointsPerDay = g.GroupBy(e => e.Date.Date).Select(d => new PointPerDayDTO { Date = d.Key, Points = d.Sum(e => e.Points) }).ToList()
                }).ToList()
        });

        // A request for access to a platform's listening is granted after the ProcessingSeconds setting.
        string ListeningStatus(Account me, string platform) => !me.ListeningRequests.TryGetValue(platform ?? "", out var at) ? "none"
            : (DateTime.UtcNow - at).TotalSeconds >= store.Setting("ProcessingSeconds", 60) ? "completed" : "pending";

        app.MapGet("/platform-listening", (HttpContext c, string platform) => new PlatformListeningDTO { Status = ListeningStatus(Me(c), platform) });

        app.MapPost("/platform-listening", (HttpContext c, StreamingPlatformListeningRequestDTO r) =>
        {
            var platform = r.PlatformTitle ?? r.PlatfromTitle;
            if (!seed.PlatformTitles.Contains(platform)) return Fail(1801, "Unknown platform");
            Me(c).ListeningRequests.TryAdd(platform, DateTime.UtcNow);
            return Results.Ok(new PlatformListeningDTO { Status = ListeningStatus(Me(c), platform) });
        });

        app.MapGet("/messages", () => seed.ClientMessages);

        // The board of a period: accounts ranked by the points they earned in its window, the top
        // five listed. The stand-in knows no account's region or country, so those lists rank
        // every account too, and no account has an image of its own.
        app.MapGet("/leaderboard", (HttpContext c, string period) =>
        {
            var me = Me(c);
            var today = DateTime.UtcNow.Date;
            var monday = today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
            var month = new DateTime(today.Year, today.Month, 1);
            (DateTime From, DateTime To)? window = period switch
            {
                "ThisMonth" => (month, DateTime.MaxValue),
                "ThisWeek" => (monday, DateTime.MaxValue),
                "LastWeek" => (monday.AddDays(-7), monday),
                "LastMonths" => (month.AddMonths(-1), month),
                "AllTime" => (DateTime.MinValue, DateTime.MaxValue),
                _ => null
            };
            if (window is not { } w) return Fail(1400, "Unknown period");
            var ranked = store.Accounts.Values
                .Select(a => (Account: a, Points: a.Ledger.Where(e => e.Points > 0 && e.Date >= w.From && e.Date < w.To).Sum(e => e.Points)))
                .OrderByDescending(r => r.Points).ThenBy(r => r.Account.Id)
                .Select((r, i) => new LeaderboardUserDTO
                {
                    Position = i + 1, Name = r.Account.Username, Nickname = r.Account.Email.Split('@')[0], Points = r.Points, IsCurrentUser = r.Account == me
                }).ToList();
            var top = ranked.Where(r => r.Points > 0).Take(5).ToList();
            return Results.Ok(new LeaderboardInfoViewDTO { Region = top, Country = top, AllCountries = top, CurrentUser = ranked.First(r => r.IsCurrentUser) });
        });

        // The device's state: the song it finished (PrevSong) is counted; geo info feeds IsVpn.
        app.MapPost("/device/state", (HttpContext c, State s) =>
        {
            var me = Me(c);
            if (s.GeoInfo != null) me.Geo = s.GeoInfo;
            if (s.PrevSong?.Platform != null && s.PrevSong.PlayedSeconds >= store.Setting("MinListenSeconds", 30)) store.Listen(me, s.PrevSong);
            return new InstanceStateResponseDTO { TotalBalance = me.Balance };
        });

        app.MapGet("/device/playlist", (HttpContext c, string platform, string genre) =>
        {
            var me = Me(c);
            var tracks = store.Campaigns.Where(k => k.Status == "progress" && k.OwnerId != me.Id && k.Track.StreamingPlatformTitle == platform
                    && (genre is null or "Any" || Store.Same(k.Track.Genre, genre)))
                .Select(k => k.Track).Distinct().Select(ToTrack).ToList();
            if (tracks.Count == 0) return Fail(1901, "There are no promoted tracks to play here yet");
            var uri = $"{c.Request.Scheme}://{c.Request.Host}/device/playlist?platform={Uri.EscapeDataString(platform)}&genre={genre}";
            return Results.Ok(new PlaylistStreamDataDTO { PlatformTitle = platform, Genre = genre, Uri = uri, Tracks = tracks });
        });

        app.MapGet("/device/track", (string title, string artist, string album) =>
            store.Campaigns.Where(k => k.Status == "progress").Select(k => k.Track).FirstOrDefault(t =>
                Store.Same(t.Title, title) && Store.Same(t.Artist, artist) && Store.Same(t.AlbumTitle, album)) is Track t
                ? Results.Ok(ToTrack(t)) : Results.NotFound());

        app.MapGet("/device/external", () => seed.External is { } external ? Results.Ok(external) : Results.NotFound());

        return app;
    }
}
