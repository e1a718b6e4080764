/*
 * A press logs an analytics action, runs base handling, then opens the Android email composer
 * through Prime31's EtceteraAndroid with a preset subject and body.
 */
using UnityEngine;
using System;
using Prime31;

public class EmailButtonGUI : FunctionButtonGUI 
{
	// Protected Override Functions
	protected override void DoAction()
	{
		AnalyticsManager.Action("click email friend");
		
		base.DoAction();
		
		// The final true marks the body as HTML, which is why it uses </br> and anchor tags; the
		// first argument fills the recipient field with a prompt for the user to replace.
		EtceteraAndroid.showEmailComposer( "Fill in the email address please.", "I do not always email games, but when I do, it's Mimpi!", "Hi, I just thought you might like this game. It's a puzzle-adventure-platformer with a little dog. I like it enough to send you this automated message, so it is probably worth of your time too. If you don't like it, sorry for the spam. Enjoy your day anyways. Take care,</br> you can <a href=\"https://play.google.com/store/apps/details?id=com.galledex.mimpi\">download the game here</a></br> or visit the webpage: <a href=\"http://www.puzzle-dog.example\">www.puzzle-dog.example</a>", true );
	}
}
