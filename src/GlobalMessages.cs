/*
 * Holds the text keys and fixed settings used by the menus and the purchase flow. Each user-facing
 * message pairs a key constant with a static property that calls Language.Get on every read, so
 * the text follows the current language and nothing is cached. Callers such as the payment and
 * exit popups read the property, not the key. The other constants are fixed, untranslated values:
 * two web addresses, launch thresholds for a review prompt, and the subject, body and format flag
 * for a share-by-email message, with one body for each mobile store.
 */
using UnityEngine;

public class GlobalMessages
{
    /// <summary>
    /// Unlike the other keys this one is private, so outside code can only reach the translated
    /// text through the property below.
    /// </summary>
    private const string NO_INTERNET_CONNECTION_KEY = "NO_INTERNET_CONNECTION";
    /// <summary>
    /// Evaluated on each access; a string stored elsewhere keeps the language that was active when
    /// it was read.
    /// </summary>
    public static string NO_INTERNET_CONNECTION { get { return Language.Get(NO_INTERNET_CONNECTION_KEY); } }

    public const string CANT_MAKE_PAYMENTS_KEY = "CANT_MAKE_PAYMENTS";
    public static string CANT_MAKE_PAYMENTS { get { return Language.Get(CANT_MAKE_PAYMENTS_KEY); } }

    public const string PURCHASE_CANCELED_KEY = "PURCHASE_CANCELED";
    public static string PURCHASE_CANCELED { get { return Language.Get(PURCHASE_CANCELED_KEY); } }

    public const string PURCHASE_FAILED_KEY = "PURCHASE_FAILED";
    public static string PURCHASE_FAILED { get { return Language.Get(PURCHASE_FAILED_KEY); } }

    public const string PURCHASE_SUCCESS_KEY = "PURCHASE_SUCCESS";
    public static string PURCHASE_SUCCESS { get { return Language.Get(PURCHASE_SUCCESS_KEY); } }

    public const string PURCHASE_THANKS_KEY = "PURCHASE_THANKS";
    public static string PURCHASE_THANKS { get { return Language.Get(PURCHASE_THANKS_KEY); } }

    public const string PURCHASE_RESTORE_SUCCESS_KEY = "PURCHASE_RESTORE_SUCCESS";
    public static string PURCHASE_RESTORE_SUCCESS { get { return Language.Get(PURCHASE_RESTORE_SUCCESS_KEY); } }

    public const string PURCHASE_RESTORE_FAILED_KEY = "PURCHASE_RESTORE_FAILED";
    public static string PURCHASE_RESTORE_FAILED { get { return Language.Get(PURCHASE_RESTORE_FAILED_KEY); } }

    public const string CONNECTING_STORE_KEY = "CONNECTING_STORE";
    public static string CONNECTING_STORE { get { return Language.Get(CONNECTING_STORE_KEY); } }

    public const string CONNECTING_KEY = "CONNECTING";
    public static string CONNECTING { get { return Language.Get(CONNECTING_KEY); } }

    public const string CONNECTING_FAILED_KEY = "CONNECTING_FAILED";
    public static string CONNECTING_FAILED { get { return Language.Get(CONNECTING_FAILED_KEY); } }

    public const string NOT_ENOUGH_BULBS_KEY = "NOT_ENOUGH_BULBS";
    public static string NOT_ENOUGH_BULBS { get { return Language.Get(NOT_ENOUGH_BULBS_KEY); } }

    /// <summary>
    /// Separate keys let the not-enough message differ by context: general, mini-game and invite.
    /// </summary>
    public const string NOT_ENOUGH_BULBS_MINI_GAME_KEY = "NOT_ENOUGH_BULBS_MINI_GAME";
    public static string NOT_ENOUGH_BULBS_MINI_GAME { get { return Language.Get(NOT_ENOUGH_BULBS_MINI_GAME_KEY); } }

    public const string NOT_ENOUGH_BULBS_FB_INVITE_KEY = "NOT_ENOUGH_BULBS_FB_INVITE";
    public static string NOT_ENOUGH_BULBS_FB_INVITE { get { return Language.Get(NOT_ENOUGH_BULBS_FB_INVITE_KEY); } }

    public const string DELETE_SLOT_KEY = "DELETE_SLOT";
    public static string DELETE_SLOT { get { return Language.Get(DELETE_SLOT_KEY); } }

    public const string DEMO_KEY = "DEMO";
    public static string DEMO { get { return Language.Get(DEMO_KEY); } }

    public const string EXIT_TO_MAIN_MENU_KEY = "EXIT_TO_MAIN_MENU";
    public static string EXIT_TO_MAIN_MENU { get { return Language.Get(EXIT_TO_MAIN_MENU_KEY); } }

    public const string EXIT_KEY = "EXIT";
    public static string EXIT { get { return Language.Get(EXIT_KEY); } }

    /// <summary>
    /// Plain constants that do not go through Language.Get, so they are the same in every language.
    /// </summary>
    public const string FB_URL = "http://www.facebook.com/ExampleGamePage";

    public const string TW_URL = "http://twitter.com/ExampleGamePage";

    /// <summary>
    /// Being const, these values are inlined wherever they are read, so changing them requires
    /// rebuilding the code that uses them.
    /// </summary>
    public const int ASK_LAUNCH_COUNT = 10;
    public const int ASK_LAUNCH_HOURS = 10;

    public const string ASK_REVIEW_TITLE_KEY = "ASK_REVIEW_TITLE";
    public static string ASK_REVIEW_TITLE { get { return Language.Get(ASK_REVIEW_TITLE_KEY); } }
    public const string ASK_REVIEW_MESSAGE_KEY = "ASK_REVIEW_MESSAGE";
    public static string ASK_REVIEW_MESSAGE { get { return Language.Get(ASK_REVIEW_MESSAGE_KEY); } }

    /// <summary>
    /// These email texts are fixed English strings, not localisation keys, so they do not change
    /// with the game's language.
    /// </summary>
    public const string EMAIL_FRIEND = "Fill in the email address please.";
    public const string EMAIL_SUBJECT = "I do not always email games, but when I do, it's Mimpi!";

    /// <summary>
    /// The body embeds HTML line breaks and anchors. The iOS and Android bodies differ only in the
    /// store link.
    /// </summary>
    public const string EMAIL_MESSAGE_IOS = "Hi, I just thought you might like this game. It's a puzzle-adventure-platformer with a little dog. " +
        "I like it enough to send you this automated message, so it is probably worth of your time too. " +
        "If you don't like it, sorry for the spam. Enjoy your day anyways. " +
        "Take care,</br> you can <a href=\"https://itunes.apple.com/app/example-game/idAPP_STORE_ID\">download the game here</a></br> or visit the webpage: <a href=\"http://www.game.example\">www.game.example</a>";

    public const string EMAIL_MESSAGE_ANDROID = "Hi, I just thought you might like this game. It's a puzzle-adventure-platformer with a little dog. " +
        "I like it enough to send you this automated message, so it is probably worth of your time too. " +
        "If you don't like it, sorry for the spam. Enjoy your day anyways. " +
        "Take care,</br> you can <a href=\"https://play.google.com/store/apps/details?id=com.example.game\">download the game here</a></br> or visit the webpage: <a href=\"http://www.game.example\">www.game.example</a>";

    /// <summary>
    /// Paired with the HTML markup in the two bodies above; the flag and the markup have to agree.
    /// </summary>
    public const bool EMAIL_IS_HTML = true;

    /// <summary>
    /// Result texts for a mini-game round, resolved on each read like the other keyed messages.
    /// </summary>
    public const string MINIGAME_WIN_KEY = "MINIGAME_WIN";
    public static string MINIGAME_WIN { get { return Language.Get(MINIGAME_WIN_KEY); } }

    public const string MINIGAME_LOSE_KEY = "MINIGAME_LOSE";
    public static string MINIGAME_LOSE { get { return Language.Get(MINIGAME_LOSE_KEY); } }

    public const string ITEM_LOCKED_KEY = "ITEM_LOCKED";
    public static string ITEM_LOCKED { get { return Language.Get(ITEM_LOCKED_KEY); } }
}
