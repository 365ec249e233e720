/*
 * Shows a spinning wait dialog while a coroutine runs, then reports how it ended. CreateDialog
 * builds the instance and either hides its view or schedules the server-wait text for later.
 * Perform runs the operation on this component and then reads the error from an
 * IAsyncOperationResult. An empty error calls success and closes the dialog; otherwise the view is
 * turned off and either a message box is shown whose event is OnOperationFailed, or
 * OnOperationFailed runs at once, calling fail and closing. WWW requests are adapted by
 * WWWErrorWrapper, which can also decode the body as JSON.
 */
using System;
using System.Collections;
using UnityEngine;

public class ControlDialogAsync : DialogMessageBox
{
	public interface IAsyncOperationResult
	{
		string error {get;}
	}
	
	/// <summary>
	/// Adapts a WWW request to IAsyncOperationResult; jsonObj is both what is passed to the decoder
	/// and, after perform, what the decoder returned.
	/// </summary>
	class WWWErrorWrapper : IAsyncOperationResult
	{
		WWW webRequest;
		public object jsonObj;
		public WWWErrorWrapper(WWW webRequest, object jsonObj){
			this.webRequest = webRequest;
			this.jsonObj = jsonObj;
		}

		/// <summary>
		/// Without a jsonObj, perform checks only the transport error and never reads the body.
		/// </summary>
		public WWWErrorWrapper(WWW webRequest){
			this.webRequest = webRequest;
		}
		
		string _error = null;
		public string error { get { return _error;}}
		/// <summary>
		/// Waits for the request to finish. A non-empty transport error is kept as the error.
		/// Otherwise, a non-null jsonObj is replaced by what MiniJSON.JsonDecode returns for the
		/// body text, and a null result becomes "Invalid response".
		/// </summary>
		public IEnumerator perform(){
			yield return webRequest;
			if(!String.IsNullOrEmpty(webRequest.error)){
				_error = webRequest.error;
			} else if (jsonObj != null) {
				jsonObj = MiniJSON.JsonDecode<object>(jsonObj, webRequest.text);
				if(jsonObj == null){
					_error = "Invalid response";
				}
			}
		}
	}
	
	public IEnumerator Perform(WWW webRequest){
		var wrapper = new WWWErrorWrapper(webRequest);
		return Perform(wrapper.perform(), wrapper);
	}
	
	/// <summary>
	/// A non-null jsonObject turns on the JSON check, so a body that decodes to null fails the
	/// operation even when the transport succeeded.
	/// </summary>
	public IEnumerator Perform(WWW webRequest, object jsonObject){
		var wrapper = new WWWErrorWrapper(webRequest, jsonObject);
		return Perform(wrapper.perform(), wrapper);
	}
	
	/**
	 * Indicator
	 **/
	public GameObject indicator;
	public GameObject view;
	public GameObject background;
	
	[HideInInspector]
	public bool hidden = false;
	
	public System.Action success = () => { };
	public System.Action fail = () => { };
	
	[HideInInspector]
	public bool showFailConfirmation = true;
	
	/// <summary>
	/// Indicator spin in degrees per second; ShowText lowers it to 90 once the wait text appears.
	/// </summary>
	float speed = 180F;
	public static bool transparency = true;
	
	public override void Awake(){
		base.Awake();
		Debug.LogError("ControlDialogAsync");
	}
	void Update(){
		if(hidden){
			return;
		}
		var angles = indicator.transform.localRotation.eulerAngles;
		// Lowers the Z angle each frame: at speed 180 and a 0.02 s frame, that is 3.6 degrees.
		indicator.transform.localRotation = Quaternion.Euler(angles - Time.deltaTime*new Vector3(0,0,speed));
	}
	
	public IEnumerator Perform(IEnumerator operation, IAsyncOperationResult result){
		// Runs the operation as a nested coroutine, so the result is read only after the operation
		// has finished.
		yield return StartCoroutine(operation);
		
		if(String.IsNullOrEmpty(result.error)){
			success();
			CloseDialog();
		} else {
			view.SetActiveRecursively(false);
			if(showFailConfirmation){
				Debug.Log("Error " + result.error);
				// The box is given OnOperationFailed as its event name, and that is how fail and
				// CloseDialog are reached on this path.
				var box = DialogMessageBox.ShowMessage(gameObject, GetErrorDescription(result.error));
				box.SetCaptionIcon(DialogMessageBox.CaptionIcon.Sword);
				box.eventName = "OnOperationFailed";
			} else {
				OnOperationFailed();
			}
		}
	}
	
	/// <summary>
	/// illegal_session always gets its localized text. Any other error is shown raw in debug builds
	/// and as the generic pvp_connection_lost text otherwise.
	/// </summary>
	public string GetErrorDescription(string error){
		if(error == "illegal_session"){
			return Locale.T("illegal_session");
		}
		return Debug.isDebugBuild ? error : Locale.T("pvp_connection_lost");
	}
	
	public static ControlDialogAsync CreateDialog(GameObject handler, bool dialogVisible = true, bool showFailConfirmation = true){
		var prefab = Resources.Load("Gui/Dialogs/DialogAsync") as GameObject;
		var dialog = prefab.GetComponent<ControlDialogAsync>().CreateInstance(handler) as ControlDialogAsync;
		
		Utils.CompressZ(dialog.transform);
		
		dialog.showFailConfirmation = showFailConfirmation;
		
		// With a local shop provider or dialogVisible false, the view is switched off and hidden
		// stops the spin in Update, but Perform still works the same way.
		if(Model.ShopProviders.isLocalProvider || !dialogVisible){
			dialog.view.SetActiveRecursively(false);
			dialog.hidden = true;
			return dialog;
		} else {
			dialog.SetText(string.Empty);
			var renderers = dialog.GetComponentsInChildren<Renderer>();
			
			// The background starts fully transparent and ShowText fades it in after 3 seconds, so
			// an operation that finishes sooner shows no wait text.
			if(transparency){
				dialog.background.renderer.material.color = new Color(1,1,1,0);
				dialog.Invoke("ShowText", 3);
			}
		}
		return dialog;
	}
	
	void ShowText(){
		speed = 90F;
		background.renderer.material.color = new Color(1,1,1,1);
		iTween.ColorFrom(background, iTween.Hash("color", new Color(1,1,1,0), "time", 0.3F));
		SetText(Locale.T("waiting_for_server"));
	}
	
	
	/**
	 * Msgbox
	 **/
	public void ShowErrorBoxLocalized(WWW web, string localeKey, string onClose = "OnBack")
	{ 
		// localeKey goes through GetErrorDescription, so outside debug builds any key except
		// illegal_session shows the connection-lost text.
		Debug.LogError("Invalid server response: " + web.text);
		var box = DialogMessageBox.ShowMessage(handler, GetErrorDescription(localeKey));
		box.SetCaptionIcon(DialogMessageBox.CaptionIcon.Sword);
		Debug.LogError("HACK");
		box.transform.position = new Vector3(box.transform.position.x, box.transform.position.y, -75);
		box.eventName = onClose;
	}
	
	void OnOperationFailed(){
		fail();
		CloseDialog();
	}
	
	/// <summary>
	/// Show and Hide keep the hidden flag and the view's active state in step; hidden also pauses
	/// the indicator spin.
	/// </summary>
	public void Show(){
		hidden = false;
		view.SetActiveRecursively(!hidden);
	}
	
	public void Hide(){
		hidden = true;
		view.SetActiveRecursively(!hidden);
	}
}
