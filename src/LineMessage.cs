/*
 * Holds a fixed list of localized social message templates and hands them out by type. The static
 * constructor calls FillMessages, which builds each template from Locale strings and appends it to
 * the shared messages list. GetMessage searches that list, and GetText fills a template's text
 * with its title, an owner and an event name. Lookups return the shared template objects
 * themselves, so a caller that edits a returned entry changes it for every later lookup.
 */
using System;
using System.Collections.Generic;
using Model;

/// <summary>
/// Template for a social message; the static list holds one entry per message type.
/// </summary>
public class LineMessage {

    public class LineMessages : List<LineMessage>{}

	public const string GAME_ICON_URL = "http://cdn.example/dist/dalrolia/icon/80x80.png";

    #region FIELD
    public long     	templateId;
    public string   	title = string.Empty;
    public string   	text = string.Empty;
    public string   	shortUrl = string.Empty;
    public string   	iTargetUrl = string.Empty;
    public string   	aTargetUrl = "?packageId=com.example.dalrolia";
    public string   	iMarketUrl = string.Empty;
    /// <summary>
    /// This field has no initializer, so unlike the other strings it starts as null.
    /// </summary>
    public string   	aMarketUrl;
    public string   	thumbnailUrl = string.Empty;
    /// <summary>
    /// Width and height stay 0 unless set; only the castle, castle3stars and changeClass templates
    /// set them, to 50.
    /// </summary>
    public int      	thumbnailW = 0;
    public int      	thumbnailH = 0;
    public string   	eventName = string.Empty;
    public string       fullText = string.Empty;
    public Type     	type;
    #endregion//#end field

    public enum Type
    {
        inviteFriend,
        beatFriend,
        surpassFriend,
        castle,
        castle3stars,
        changeClass,
        /// <summary>
        /// count has no template, so GetMessage(Type.count) takes the missing-type path and gets a
        /// blank message.
        /// </summary>
        count
    }
	 
    /// <summary>
    /// For example, text "{1} beat {2}" with owner "P1" and eventName "Cup" gives "P1 beat Cup";
    /// the title appears only if the text contains {0}, and an index above 2 makes string.Format
    /// throw.
    /// </summary>
    public string GetText(string owner, string eventName)
    {
        // Format placeholders are {0} title, {1} owner and {2} event name, so localized text must
        // use these indices.
        return string.Format(text, title, owner, eventName);
    }

    static LineMessages messages = new LineMessages();

    /// <summary>
    /// Filled once when the type is first used, so Locale must be ready by then.
    /// </summary>
    static LineMessage()
    {
        FillMessages();
    }

    /// <summary>
    /// Each call appends six new templates without clearing the list, so a second call leaves two
    /// entries per type; GetMessage still returns the first-added one because Find stops at the
    /// first match.
    /// </summary>
    public static void FillMessages()
    {
        LineMessage message;

        message = new LineMessage();
        message.templateId = 7000030;
        message.title = Locale.T("line_message_title");
        message.text = Locale.T("line_message_inviteFriend");
        message.thumbnailUrl = GAME_ICON_URL;
        message.type = Type.inviteFriend;
        messages.Add(message);

        message = new LineMessage();
        message.templateId = 7000050;
        message.title = Locale.T("line_message_title");
        message.text = Locale.T("line_message_beatFriend");
        message.thumbnailUrl = GAME_ICON_URL;
        message.type = Type.beatFriend;
        messages.Add(message);

        message = new LineMessage();
        // Beat, surpass and both castle messages share the same template id.
        message.templateId = 7000050;
        message.title = Locale.T("line_message_title");
        message.text = Locale.T("line_message_surpassFriend");
        message.thumbnailUrl = GAME_ICON_URL;
        message.type = Type.surpassFriend;
        messages.Add(message);

        message = new LineMessage();
        message.templateId = 7000050;
        message.title = Locale.T("line_message_title");
        message.text = Locale.T("line_message_castleComplete");
        message.type = Type.castle;
        message.thumbnailUrl = GAME_ICON_URL;
        message.thumbnailH = 50;
        message.thumbnailW = 50;
        messages.Add(message);

        message = new LineMessage();
        message.templateId = 7000050;
        message.title = Locale.T("line_message_title");
        message.text = Locale.T("line_message_castleComplete3Stars");
        message.type = Type.castle3stars;
        message.thumbnailUrl = GAME_ICON_URL;
        message.thumbnailH = 50;
        message.thumbnailW = 50;
        messages.Add(message);

        message = new LineMessage();
        message.templateId = 7000046;
        message.title = Locale.T("line_message_title");
        message.text = Locale.T("line_message_changeClass");
        message.type = Type.changeClass;
        message.thumbnailUrl = GAME_ICON_URL;
        message.thumbnailH = 50;
        message.thumbnailW = 50;
        messages.Add(message);
    }

    public static LineMessage GetMessage(Type type)
    {
        // Find scans in insertion order and returns null when no entry has the requested type.
        LineMessage message = messages.Find(delegate(LineMessage t) {
            return t.type == type;
        });
        
        // A missing type logs an error and returns a blank message, so callers never get null.
        if(message == null)
        {
            UnityEngine.Debug.LogError("Can't find message " + type);
            // The blank message has empty strings, templateId 0 and type inviteFriend, the enum's
            // zero value, rather than the requested type.
            message = new LineMessage();
        }
        
        return message;
        
    }//#end GetMessage
    
}//#end LineMessage
