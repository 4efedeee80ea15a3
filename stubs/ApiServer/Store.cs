// The backend stand-in's state and rules: accounts, tokens, devices, tracks, campaigns and the
// points ledger, all kept in memory. Start-up data comes from seed.json, settings from the
// ordinary ASP.NET configuration (command line or environment).
using System.Text.Json;
using PublicApi.Domain.DTOs.Authentication;
using PublicApi.Domain.DTOs.Bonus;
using PublicApi.Domain.DTOs.Message;
using PublicApi.Domain.DTOs.Music;
using PublicApi.Domain.DTOs.PromoteTariffPlan;
using PublicApi.Domain.DTOs.Withdrawal;
using PrivateApi.Domain.DTOs.External;
using PrivateApi.Domain.DTOs.InstanceState;

namespace ApiServer;

public record Seed(string[] PlatformTitles, Dictionary<string, string> PlatformHosts, decimal[] LevelPoints,
    List<BonusResponseDTO> Bonuses, List<PromoteTariffPlanDTO> TariffPlans, List<WithdrawalTypeDTO> WithdrawalTypes,
    List<ClientMessageDTO> ClientMessages, string UpdateMessage, string NewVersionUrl, ReflectionLibDTO External,
    List<HouseCampaign> HouseCampaigns);

/// <summary>A track the service itself promotes from the start, so that listening can earn the
/// first points.</summary>
public record HouseCampaign(Track Track, int ListeningCount, decimal PointsPerListening);

public record Entry(DateTime Date, string Title, decimal Points);

public record Withdrawal(DateTime UtcDate, string PaymentSystemTitle, decimal Amount);

public record SongState(string Track, string Artist, string Album, string Platform, int PlayedSeconds);

public record State(string Version, SongState CurrentSong, SongState PrevSong, GeoInfoDTO GeoInfo);

public class Account
{
    public int Id;
    public string Email, Password, Username, ReferralCode;
    public int? ReferrerId;
    public DateTime? ReferredAt;
    public bool ReferralRewarded;
    public GeoInfoDTO Geo;
    public HashSet<string> Achievements = new();
    public HashSet<DateTime> ActiveDays = new();
    public List<Entry> Ledger = new();
    public List<Withdrawal> Withdrawals = new();
    public Dictionary<(string Platform, DateTime Day), int> Seconds = new();
    public Dictionary<string, DateTime> ListeningRequests = new();
    public decimal Balance => Ledger.Sum(e => e.Points);
    public decimal Earned => Ledger.Where(e => e.Points > 0).Sum(e => e.Points);
}

public class Device { public string Id, Code; public int AccountId; }

public class Track : ArtistStreamedTrackDTO { public int OwnerId { get; set; } public string Genre { get; set; } }

public class Campaign
{
    public int Id, OwnerId, Count, ListeningCount;
    public decimal PointsUsed, PointsPerListening;
    public Track Track;
    public DateTime Created, Updated;
    public string Status => Count >= ListeningCount ? "finished" : "progress";
}

public class Store
{
    public const int DailyLimitSeconds = 480 * 60;
    public readonly Seed Seed;
    public readonly IConfiguration Settings;
    public readonly Dictionary<int, Account> Accounts = new();
    public readonly Dictionary<string, Device> Devices = new();
    public readonly Dictionary<string, (int AccountId, DateTime Expires)> AccessTokens = new();
    public readonly Dictionary<string, int> RefreshTokens = new();
    public readonly List<Track> Tracks = new();
    public readonly List<Campaign> Campaigns = new();
    int lastId;

    public Store(IConfiguration settings)
    {
        Settings = settings;
        var path = settings["Seed"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json");
        Seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(path), new JsonSerializerOptions { ReadCommentHandling = JsonCommentHandling.Skip });
        foreach (var house in Seed.HouseCampaigns)
        {
            house.Track.Id = NextId();
            Campaigns.Add(new Campaign { Id = NextId(), Track = house.Track, ListeningCount = house.ListeningCount, PointsPerListening = house.PointsPerListening, Created = DateTime.UtcNow, Updated = DateTime.UtcNow });
        }
    }

    public int Setting(string name, int fallback) => Settings.GetValue(name, fallback);

    public int NextId() => ++lastId;

    public static string NewToken() => Convert.ToHexString(Guid.NewGuid().ToByteArray()).ToLowerInvariant();

    public Account Find(string email) => Accounts.Values.FirstOrDefault(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase));

    public Account Create(string email, string password)
    {
        string code;
        do code = NewToken()[..6].ToUpperInvariant(); while (Accounts.Values.Any(a => a.ReferralCode == code));
        var account = new Account { Id = NextId(), Email = email.Trim(), Password = password, Username = email.Split('@')[0], ReferralCode = code };
        Accounts[account.Id] = account;
        return account;
    }

    public AuthenticationResponseDTO Issue(Account account, string refreshToken)
    {
        var lifetime = Setting("TokenLifetimeSeconds", 3600);
        var access = NewToken();
        AccessTokens[access] = (account.Id, DateTime.UtcNow.AddSeconds(lifetime));
        refreshToken ??= NewToken();
        RefreshTokens[refreshToken] = account.Id;
        return new AuthenticationResponseDTO { AccessToken = access, ExpiresIn = lifetime, RefreshToken = refreshToken };
    }

    public int Level(Account a) => Seed.LevelPoints.Count(p => a.Earned >= p);

    public decimal Bonus(string name) => Seed.Bonuses.FirstOrDefault(b => b.BonusName == name)?.Points ?? 0;

    public static void Credit(Account a, string title, decimal points)
    {
        if (points > 0) a.Ledger.Add(new Entry(DateTime.UtcNow, title, points));
    }

    int Streak(Account a)
    {
        var streak = 0;
        while (a.ActiveDays.Contains(DateTime.UtcNow.Date.AddDays(-streak))) streak++;
        return streak;
    }

    public static bool IsVpn(GeoInfoDTO geo, int fraudScoreLimit) =>
        new[] { geo.Services, geo.Type }.Any(s => s != null && (s.Contains("VPN", StringComparison.OrdinalIgnoreCase) || s.Contains("Proxy", StringComparison.OrdinalIgnoreCase)))
        || int.TryParse(geo.FraudScore, out var score) && score >= fraudScoreLimit;

    /// <summary>Links the referrer with the given code once; answers the error, or null.</summary>
    public string Link(Account me, string code)
    {
        var referrer = Accounts.Values.FirstOrDefault(a => a.ReferralCode == code?.Trim().ToUpperInvariant());
        if (referrer == null) return "Unknown referral code";
        if (referrer == me) return "You cannot use your own referral code";
        if (me.ReferrerId != null) return "The referrer is already set";
        me.ReferrerId = referrer.Id;
        me.ReferredAt = DateTime.UtcNow;
        Settle(me);
        return null;
    }

    /// <summary>A finished song: counts its time for today and, for another user's promoted
    /// track, one listening of that campaign and its points per listening for the listener.</summary>
    public void Listen(Account me, SongState song)
    {
        var today = DateTime.UtcNow.Date;
        var before = me.Seconds.GetValueOrDefault((song.Platform, today));
        // Today's time counts up to the daily limit, so the app sees at most 480 minutes.
        me.Seconds[(song.Platform, today)] = Math.Min(before + song.PlayedSeconds, DailyLimitSeconds);
        if (me.ActiveDays.Add(today))
        {
            Credit(me, "Bonus", Bonus("DayActivityBonus"));
            var monday = today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
            if (Enumerable.Range(0, 7).All(i => me.ActiveDays.Contains(monday.AddDays(i))))
                Credit(me, "Bonus", Bonus("WeekActivityBonus"));
        }
        var campaign = Campaigns.FirstOrDefault(c => c.Status == "progress" && c.OwnerId != me.Id
            && c.Track.StreamingPlatformTitle == song.Platform && Same(c.Track.Title, song.Track) && Same(c.Track.Artist, song.Artist));
        if (campaign != null && before < DailyLimitSeconds)
        {
            campaign.Count++;
            campaign.Updated = DateTime.UtcNow;
            Credit(me, song.Platform, campaign.PointsPerListening);
        }
        Settle(me);
    }

    public static bool Same(string a, string b) => string.Equals((a ?? "").Trim(), (b ?? "").Trim(), StringComparison.OrdinalIgnoreCase);

    /// <summary>Grants the level, withdrawal and activity achievements now reached, once each,
    /// and the referral bonuses when a referred user reaches the required level.</summary>
    public void Settle(Account a)
    {
        for (var granted = true; granted;)
        {
            granted = false;
            foreach (var bonus in Seed.Bonuses.Where(b => b.BonusName.Contains('_') && !a.Achievements.Contains(b.BonusName)))
            {
                var parts = bonus.BonusName.Split('_');
                var reached = int.Parse(parts[1]) <= (parts[0] switch
                {
                    "LevelBonus" => Level(a),
                    "WithdrawalBonus" => a.Withdrawals.Count,
                    "ActivityBonus" => Streak(a),
                    _ => -1
                });
                if (!reached) continue;
                a.Achievements.Add(bonus.BonusName);
                Credit(a, "Bonus", bonus.Points);
                granted = true;
            }
        }
        if (a.ReferrerId is int referrerId && !a.ReferralRewarded && Level(a) >= Setting("ReferralLevel", 1))
        {
            a.ReferralRewarded = true;
            Credit(a, "Referrals", Bonus("ReferrerBonus"));
            Credit(Accounts[referrerId], "Referrals", Bonus("ReferrerSecondLevelBonus"));
            Settle(Accounts[referrerId]);
        }
    }
}
