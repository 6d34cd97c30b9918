/*
 * Registers debug-console commands that change the injected settings, request logout, test the
 * Facebook login, purge the asset bundle cache, wipe player preferences, and grant currency or god
 * mode in several bundled games. Awake registers this instance's handlers and OnDestroy
 * unregisters them, so the commands exist only while the object lives. The game-specific commands
 * change each game's static or scene state in separate try blocks. When a game's objects are
 * absent they log a warning and go on to the rest.
 */
using Opencoding.CommandHandlerSystem;
using Zenject;
using System.Collections.Generic;
using _Common.UI.Signals.Authentication;
using System;
using UnityEngine;

public class TouchConsoleCommands : MonoBehaviour
{
    [Inject]
    private ToyboxSettings m_toyboxSettings;
    [Inject]
    private AssetBundleCacheProvider _caching;
    [Inject]
    private _Common.UI.Signals.Authentication.UIRequestLogoutSignal _requestAppLogout;

    /// <summary>
    /// Binds this instance's CommandHandler-attributed methods to the console; the OnDestroy call
    /// below removes the same bindings.
    /// </summary>
    private void Awake()
    {
        CommandHandlers.RegisterCommandHandlers(this);
    }

    private void OnDestroy()
    {
        CommandHandlers.UnregisterCommandHandlers(this);
    }

    /// <summary>
    /// Writes the CDN flag into the injected settings; the Autocomplete attribute names
    /// UsesCDNAutocomplete as a string, which must match that method's name.
    /// </summary>
    [CommandHandler(
        Name = "UsesCDN",
        Description = "Sets wether to download through CDN. Set to false to ensure you always download the latest version of a file without going through the CDN's cache"
    )]
    private void UsesCDN([Autocomplete(typeof(TouchConsoleCommands), "UsesCDNAutocomplete")] bool usesCDN)
    {
        m_toyboxSettings.thruCdn = usesCDN;
    }

    /// <summary>
    /// Suggestion list for the bool argument of UsesCDN.
    /// </summary>
    public static IEnumerable<string> UsesCDNAutocomplete()
    {
        return new string[] { "true", "false" };
    }

    /// <summary>
    /// Fires the logout signal with two callbacks that only log the outcome; the logout itself is
    /// done by whatever handles the signal.
    /// </summary>
    [CommandHandler(
        Name = "Logout",
        Description = "Logs you out of Toybox"
    )]
    private void Logout()
    {
        Debug.Log("Requesting app Logout through debug console command...");
        _requestAppLogout.Fire(
            () =>
            {
                Debug.Log("Successfully logged out of Playfab through debug console command.");
            },
            (string error) =>
            {
                Debug.Log("Failed to log out of Playfab through debug console command...\n" + error);
            }
        );
    } 
    
    [CommandHandler(
        Name = "TestFacebookLoginFlow",
        Description = "Test Facebook login flow."
    )]
    private void TestFacebookLoginFlow()
    {
        // When the SDK is not initialized, the login runs inside the init-complete callback;
        // otherwise it runs right away. Both branches request the same three read permissions and
        // treat the result the same way.
        if (!Facebook.Unity.FB.IsInitialized)
        {
            // Only the init-complete callback is supplied; the other two arguments are passed as
            // null.
            Facebook.Unity.FB.Init(
                () =>
                {
                    Debug.Log("FB Init() Success.");

                    List<string> permissions = new List<string>()
                    {
                        "public_profile",
                        "email",
                        "user_friends"
                    };

                    Debug.Log(
                        "Requesting Facebook Login with Permissions: " +
                         Facebook.Unity.Utilities.ToCommaSeparateList(permissions)
                    );
                    Facebook.Unity.FB.LogInWithReadPermissions(
                        permissions,
                        (Facebook.Unity.ILoginResult result) =>
                        {
                            Debug.LogError("BOCETA!!!!");
                            Debug.LogError("BOCETA!!!!");

                            if (result == null)
                            {
                                Debug.LogError(
                                    "Error authenticating user on Facebook."                                );
                            }
                            // Checks run in order: an error string wins, then cancellation, then
                            // any non-empty raw result counts as success, and an empty raw result
                            // is the last case.
                            if (!String.IsNullOrEmpty(result.Error))
                            {
                                Debug.LogError(
                                    "Error authenticating user on Facebook."
                                );
                            }
                            else if (result.Cancelled)
                            {
                                Debug.LogError(
                                    "Cancelled authenticating user on Facebook."
                                );
                            }
                            else if (!String.IsNullOrEmpty(result.RawResult))
                            {
                                Debug.Log("Success Response received.");

                                var loginToken = result.AccessToken;

                                // Only the token string's hash code is logged, which shows that a
                                // token arrived without printing it.
                                Debug.Log("Facebook Login successful. Token hash code: " + loginToken.TokenString.GetHashCode());
                            }
                            else
                            {
                                Debug.LogError(
                                    "Empty response authenticating user on Facebook."
                                );
                            }
                        }
                    );
                },
                null,
                null
            );
        }
        else
        {
            List<string> permissions = new List<string>()
            {
                "public_profile",
                "email",
                "user_friends"
            };

            Debug.Log(
                "Requesting Facebook Login with Permissions: " +
                Facebook.Unity.Utilities.ToCommaSeparateList(permissions)
                );
            Facebook.Unity.FB.LogInWithReadPermissions(
                permissions,
                (Facebook.Unity.ILoginResult result) =>
                {
                    Debug.LogError("BOCETA!!!!");

                    if (result == null)
                    {
                        Debug.LogError(
                            "Error authenticating user on Facebook."                        );
                    }
                    if (!String.IsNullOrEmpty(result.Error))
                    {
                        Debug.LogError(
                            "Error authenticating user on Facebook."
                        );
                    }
                    else if (result.Cancelled)
                    {
                        Debug.LogError(
                            "Cancelled authenticating user on Facebook."
                        );
                    }
                    else if (!String.IsNullOrEmpty(result.RawResult))
                    {
                        Debug.Log("Success Response received.");

                        var loginToken = result.AccessToken;

                        Debug.Log("Facebook Login successful. Token hash code: " + loginToken.TokenString.GetHashCode());
                    }
                    else
                    {
                        Debug.LogError(
                            "Empty response authenticating user on Facebook."
                        );
                    }
                }
            );
        }
    }

    [CommandHandler(
        Name = "PurgeCache",
        Description = "Entirely clears the local asset bundle cache."
    )]
    private void PurgeAssetBundleCache()
    {
        // The injected cache provider does the purge; this command only logs afterwards.
        _caching.PurgeCache();
        Debug.Log("Asset Bundle Cache completely cleared.");
    }

    [CommandHandler(
        Name = "ResetPlayerPrefs",
        Description = "Entirely clears all local player preferences."
    )]
    private void ClearPlayerPreferences()
    {
        // Save writes the deletion to disk right away; CookieBlast's game data is then cleared
        // through its own call.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();

        CookieBlast.GameData.ClearGameData();

        Debug.Log("All player preferences completely cleared.");
    }

    [CommandHandler(
        Name = "AddCurrency",
        Description = "Adds in-game currency for testing games."
    )]
    private void AddGameCurrency()
    {
        // Falling Danger.
        try
        {
            // Adds 9999 to each game's currency, so 120 gold becomes 10119. Each game has its own
            // try block: if one game's singleton or static state is missing and throws, that grant
            // only logs a warning and the rest still run.
            FallingDanger.GoldScript.gold = FallingDanger.GoldScript.gold + 9999;
        }
        catch (Exception e)
        {
            Debug.LogWarning(string.Format("caught exception executing command AddCurrency:\n{0}", e));
        }

        // Arcade Baskeball.
        try
        {
            ArcadeBasketball.BSKGameConfig.s_Instance.AddCoin(9999);
        }
        catch (Exception e)
        {
            Debug.LogWarning(string.Format("caught exception executing command AddCurrency:\n{0}", e));
        }

        // Cookie Blast.
        try
        {
            CookieBlast.GameData.instance.SavePlayerCoin(CookieBlast.GameData.instance.GetPlayerCoin() + 9999);
        }
        catch (Exception e)
        {
            Debug.LogWarning(string.Format("caught exception executing command AddCurrency:\n{0}", e));
        }

        // King Pyramid.
        try
        {
            KingPyramid.Attributes.gems = KingPyramid.Attributes.gems + 9999;
        }
        catch (Exception e)
        {
            Debug.LogWarning(string.Format("caught exception executing command AddCurrency:\n{0}", e));
        }

        // Jumping Sky.
        try
        {
            // This game keeps its currency in PlayerPrefs: read with default 0, add, write back
            // and Save, so a fresh install ends up with 9999.
            Int32 currency = PlayerPrefs.GetInt(JumpingSky.Contant.PrefsDiamond, 0);
            currency += 9999;
            PlayerPrefs.SetInt(JumpingSky.Contant.PrefsDiamond, currency);
            PlayerPrefs.Save();
        }
        catch (Exception e)
        {
            Debug.LogWarning(string.Format("caught exception executing command AddCurrency:\n{0}", e));
        }

        // Get 45
        try
        {
            Get45.GameHandler.addErase(9999);
        }
        catch (Exception e)
        {
            Debug.LogWarning(string.Format("caught exception executing command AddCurrency:\n{0}", e));
        }
    }

    /// <summary>
    /// Each game applies god mode its own way in its own try block: true disables that game's
    /// player collision or death handling, and false restores it.
    /// </summary>
    [CommandHandler(
        Name = "GodMode",
        Description = "Become an in-game god."
    )]
    private void GameGodMode([Autocomplete(typeof(TouchConsoleCommands), "GodModeAutocomplete")] bool godMode)
    {
        // Falling Danger.
        try
        {
            // Turn off player colliders.
            Collider[] cList = FallingDanger.FD_References.Instance.Player.GetComponentsInChildren<Collider>(true);
            // The true argument includes inactive children, so colliders on hidden parts of the
            // player are toggled as well.
            foreach (Collider c in cList)
            {
                c.enabled = !godMode;
            }

            // CapsuleCollider on the player target GO is part of a separate object referenced in the PlayerCollider component.
            cList = FallingDanger.FD_References.Instance.Player.GetComponents<Collider>();
            foreach (Collider cc in cList)
            {
                cc.enabled = !godMode;
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning(string.Format("FallingDanger: caught exception attempting command GodMode:\n{0}", e));
        }

        // KingPyramid.
        try
        {
            // Puts the player on layer 11 while god mode is on and back on layer 0, Unity's
            // Default layer, when it is off; if no PlayerController exists, the null reference
            // throws and the catch below logs it.
            KingPyramid.PlayerController pc = FindObjectOfType<KingPyramid.PlayerController>();
            const int ourDeathLayer = 11;
            const int regularLayer = 0;
            pc.gameObject.layer = godMode ? ourDeathLayer : regularLayer;
        }
        catch (Exception e)
        {
            Debug.LogWarning(string.Format("KingPyramid: caught exception attempting command GodMode:\n{0}", e));
        }

        try
        {
            // Disables this component while god mode is on and re-enables it when off; if none is
            // in the scene, the null result throws and is logged below.
            FindObjectOfType<JumpyFish.PlayerDeadScript>().enabled = !godMode;
        }
        catch (Exception e)
        {
            Debug.LogWarning(string.Format("JumpyFish: caught exception attempting command GodMode:\n{0}", e));
        }
    }
}
