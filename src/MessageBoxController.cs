using UnityEngine;
using System;

[AddComponentMenu("Game/UI/Message Box Container")]
public class MessageBoxController : MonoBehaviour
{
	public GameObject mainToolBar;
	
	private MainToolbarController _mainToolBar = null;
	
	public UILabel title;					// localized title
	public UILabel body;					// localized body text
	public GameObject okButton;				// 'ok' choice
	public GameObject noButton;				// 'no' choice
	public GameObject okButtonMiddle;		// 'ok' choice
	public GameObject cancelButtonMiddle;	// 'no' choice
	
	private System.Action<bool> callback = null;

	/// <summary>
	/// Initialize the cache values.
	/// </summary>
	private void Awake ()
	{
		if (mainToolBar != null)
		{
			_mainToolBar = mainToolBar.GetComponent<MainToolbarController>();
		}
		
		if (okButton != null) UIEventListener.Get(okButton).onClick = this.OnButtonYes;
		if (noButton != null) UIEventListener.Get(noButton).onClick = this.OnButtonNo;
		
		if (okButtonMiddle != null) UIEventListener.Get(okButtonMiddle).onClick = this.OnButtonYes;
		if (cancelButtonMiddle != null) UIEventListener.Get(cancelButtonMiddle).onClick = this.OnButtonNo;
	}
	
	public void ShowInfoDialog(string p_strToLocalize, System.Action<bool> p_callback)
	{
		// Info and alert show only the middle OK; question shows yes and no; in-progress shows
		// only the middle cancel.
		Show("dialog.title.info", p_strToLocalize, false, false, true, false);
		callback = p_callback;
	}
	
	public void ShowAlertDialog(string p_strToLocalize, System.Action<bool> p_callback)
	{
		Show("dialog.title.alert", p_strToLocalize, false, false, true, false);
		callback = p_callback;
	}
	
	public void ShowQuestionDialog(string p_strToLocalize, System.Action<bool> p_callback)
	{
		Show("dialog.title.question", p_strToLocalize, true, true, false, false);
		callback = p_callback;
	}
	
	public void ShowInProgressDialog(string p_strToLocalize, System.Action<bool> p_callback)
	{
		Show("dialog.title.inprogress", p_strToLocalize, false, false, false, true);
		callback = p_callback;
	}
	
	
	private void OnButtonYes(GameObject go)
	{
		// Closes the dialog before the callback, so a callback that opens another dialog is pushed
		// on top cleanly.
		_mainToolBar.CloseTopDialog();
		UICamera.selectedObject = null;
		
		if (callback != null)
		{
			// Cleared before use so a second click cannot fire the callback again, and a callback
			// that opens another dialog here keeps that dialog's callback.
			System.Action<bool> l_callback = callback;
			callback = null;
			l_callback(true);
		}
	}
	
	private void OnButtonNo (GameObject go)
	{
		_mainToolBar.CloseTopDialog();
		UICamera.selectedObject = null;
		
		if (callback != null)
		{
			System.Action<bool> l_callback = callback;
			callback = null;
			l_callback(false);
		}
	}
	
	/// <summary>
	/// Show the confirmation window with the specified text, colors, and buttons.
	/// </summary>
	
	public void Show (string titleText, string bodyText,
	                  bool isShowOk, bool isShowNo, bool isShowOkMiddle, bool isShowCancelMiddle)
	{
		NGUITools.SetActive(noButton, isShowNo);
		NGUITools.SetActive(okButton, isShowOk);
		NGUITools.SetActive(okButtonMiddle, isShowOkMiddle);
		NGUITools.SetActive(cancelButtonMiddle, isShowCancelMiddle);
		
		title.text = Localization.Get(titleText);
		body.text = Localization.Get(bodyText);
		
		// Deselect the current item
		UICamera.selectedObject = null;
	}
}
