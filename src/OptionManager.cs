/*
 * A lazily created singleton holding the sfx, bgm and language options, stored through Utility
 * under three fixed keys. The constructor loads sfx and bgm, or stores true for them on first run.
 * The language stays null until SetLanguage runs, which GameSceneFlowManager.Init does. Each
 * property setter saves its new value at once.
 */
using UnityEngine;

public class OptionManager
{

    private static OptionManager singletonInstance = null;


    bool mSfx;
    bool mBgm;

    string mLanguage;


    string sfxFileName;
    string bgmFileName;
    string languageFileName;

    private OptionManager()
    {
        sfxFileName = "option_sfx_on_off";
        bgmFileName = "option_bgm_on_off";
        languageFileName = "option_language";

        if( !Utility.isValueStored( sfxFileName ) )
        {
            // Goes through the sfx setter, so this default is saved just as bgm's is below.
            sfx = true;
        }
        else
        {
            mSfx = Utility.LoadValue<bool>( sfxFileName );
        }

        if( !Utility.isValueStored( bgmFileName ) )
        {
            mBgm = true;
            Utility.SaveValue( bgmFileName , mBgm );
        }
        else
        {
            mBgm = Utility.LoadValue<bool>( bgmFileName );
        }
    }


    public static OptionManager sharedManager
    {
        get
        {
            if( singletonInstance == null )
            {
                singletonInstance = new OptionManager();
            }

            return singletonInstance;
        }
    }

    public bool sfx
    {
        get
        {
            return mSfx;
        }
        set
        {
            mSfx = value;
            Utility.SaveValue( sfxFileName , mSfx );
        }
    }

    public bool bgm
    {
        get
        {
            return mBgm;
        }
        set
        {
            mBgm = value;
            Utility.SaveValue( bgmFileName , mBgm );

            // Passes the negated value, so setting bgm to false calls pauseBGM(true).
            BgmSoundManager.Instance.pauseBGM( !value );
        }
    }

    public string language
    {
        get
        {
            return mLanguage;
        }

        set
        {
            mLanguage = value;

            Localization.language = mLanguage;
            Utility.SaveValue<string>( languageFileName , mLanguage );
        }
    }

    public void SetLanguage()
    {
        if( !Utility.isValueStored( languageFileName ) )
        {

            // On first run the default is English. The system language name is matched against
            // Localization.knownLanguages, and any Chinese variant such as ChineseSimplified is
            // reduced to "Chinese".
            mLanguage = "English";

            string curlanguage = Application.systemLanguage.ToString();
            if( curlanguage.Contains( "Chinese" ) )
            {
                curlanguage = "Chinese";
            }

            for( int i = 0; i < Localization.knownLanguages.Length; i++ )
            {
                string lang = Localization.knownLanguages[i];

                Debug.Log( lang );
                // Entries containing "*" or "_Key" are skipped. The first remaining entry that
                // contains the name wins, so a system language of Korean matches a known "Korean".
                if( lang.Contains( "*" ) || lang.Contains( "_Key" ) )
                {
                    continue;
                }

                if( lang.Contains( curlanguage ) )
                {
                    Localization.language = lang;
                    mLanguage = lang;
                    break;
                }
            }

            // The result is saved even with no match. In that case "English" is stored, but
            // Localization.language is not set on this path.
            Utility.SaveValue<string>( languageFileName , mLanguage );
        }
        else
        {
            mLanguage = Utility.LoadValue<string>( languageFileName );
            Localization.language = mLanguage;
        }


    }
}
