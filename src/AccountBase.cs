/*
 * Keeps, as a ScriptableObject asset, a table of per-account string sets keyed by the AccountName
 * enum, plus the account chosen for this build. Each entry's data is a positional five-string
 * array read by index. GetAccounts resolves accountName against the table and falls back to the
 * first entry.
 */
using System.Linq;
using UnityEngine;

public class AccountBase : ScriptableObject
{
    public AccountName accountName;
    /// <summary>
    /// This is a serialized asset field, so once the asset exists the value saved in it replaces
    /// this initializer.
    /// </summary>
    public string urlAppMarket = "ссылка на аппу";

    /// <summary>
    /// This initializer applies only to new assets; after that Unity serializes the array into the
    /// asset. The first seven entries fill all five slots, with slot 3 set to white or black. The
    /// last two leave slots 0, 3 and 4 null, so readers of those slots must handle null.
    /// </summary>
    public Accounts[] accounts = new Accounts[]{
        new Accounts(AccountName.JalsaZo,
             new[] {
                "com.studioalpha.*",
                "StudioAlpha",
                "#studioalpha",
                "white",
                "https://docs.example/document/studio-alpha/privacy",
            }),
        new Accounts(AccountName.NorriRel,
             new[] {
                "com.studiobravo.*",
                "Studio+Bravo",
                "#studiobravo",
                "white",
                "https://docs.example/document/studio-bravo/privacy",
            }),
        new Accounts(AccountName.ZaldadexApps,
             new[] {
                "com.studiocharlie.*",
                "Studio+Charlie",
                "#studiocharlie",
                "white",
                "https://docs.example/document/studio-charlie/privacy",
            }),
        new Accounts(AccountName.SelteMex,
             new[] {
                "com.studiodelta.*",
                "StudioDelta",
                "#studiodelta",
                "black",
                "https://docs.example/document/studio-delta/privacy",
            }),
        new Accounts(AccountName.QuanotoApps,
             new[] {
                "com.studioecho.*",
                "StudioEcho",
                "#studioecho",
                "black",
                "https://docs.example/document/studio-echo/privacy",
            }),
        new Accounts(AccountName.MeltaniaGames,
             new[] {
                "com.studiofoxtrot.*",
                "StudioFoxtrot",
                "#studiofoxtrot",
                "black",
                "https://docs.example/document/studio-foxtrot/privacy",
            }),
        new Accounts(AccountName.GarsaTro,
             new[] {
                "com.studiogolf.*",
                "StudioGolf",
                "#studiogolf",
                "black",
                "https://docs.example/document/studio-golf/privacy",
            }),
        new Accounts(AccountName.RalrizoTormelia,
             new[] {
                null,
                "itms-apps://store.example/developer/studio-hotel/id0000000001?mt=8",
                "#studiohotel #ios #iTunes",
                null,
                null,
            }),
        new Accounts(AccountName.CysalixLanlalia, new[] {
                null,
                "itms-apps://store.example/developer/studio-india/id0000000002?mt=8",
                "#studioindia #ios #iTunes",
                null,
                null,
            })
    };

    /// <summary>
    /// A member with no entry in accounts makes GetAccounts log an error and return the first
    /// entry.
    /// </summary>
    public enum AccountName
    {
        JalsaZo, NorriRel, ZaldadexApps, SelteMex, QuanotoApps, MeltaniaGames, GarsaTro, RalrizoTormelia, CysalixLanlalia
    }

    [System.Serializable]
    public class Accounts
    {
        public AccountName code;
        public string[] value;

        public Accounts(AccountName code, string[] value)
        {
            this.code = code;
            this.value = value;
        }
    }

    /// <summary>
    /// The first entry whose code equals accountName wins, so later duplicates are ignored. With no
    /// match it logs and returns accounts[0], and an empty array makes that index throw.
    /// </summary>
    public Accounts GetAccounts()
    {
        if (accounts.Any(x => x.code == accountName))
        {
            return accounts.FirstOrDefault(x => x.code == accountName);
        }
        Debug.LogError("Не заданн аккаунт");
        return accounts[0];
    }
}
