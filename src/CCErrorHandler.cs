/*
 * Shows the first logged exception to the player. The first handler that starts becomes the
 * instance and registers a log callback once, and later copies destroy themselves. Each log entry
 * is recorded, and on the first exception play pauses, fleet panels hide, input is blocked, the
 * screen dims, the text goes to the clipboard and a message box shows it.
 */
using System;
using UnityEngine;




    public class CCErrorHandler : MonoBehaviour {

		public bool isExceptionHandlingSetup = false;

		public bool called = false;
		public UIMessageBox MessageBox;
		public string CONDITION;
		public string STACK;
		public LogType TYPE;

		static CCErrorHandler inst = null;
		public static CCErrorHandler instance
			{
			get
				{
				return inst;
				}			
			}


void Start() {

	if (inst != null && inst != this ) 
		{
		DestroyObject( gameObject);
		return;
		}
	
	inst = this;
	RegisterExceptionHandler();

	}

		public void RegisterExceptionHandler()
		{
			if (!isExceptionHandlingSetup)
			Application.RegisterLogCallback(HandleException);
			isExceptionHandlingSetup = true;
		}


    public void HandleException(string condition, string stackTrace, LogType type)
		{

		CONDITION = condition;
		STACK = stackTrace;
		TYPE = type;
		
		
			// Every log entry is recorded, but only the first exception pauses play, blocks input and
			// shows the box.
			if (type == LogType.Exception && !called) {

			called = true;

			Core.instance.ux.pauseTime(false);
			Core.instance.fleetPanelsVisible(false);
			Core.instance.ux.IGNORE_INPUTS = true;

			Core.instance.menu.Fader.transform.active = true;
			Core.instance.menu.Fader.alpha = 0.65f;


					
			// A TextEditor holding the message and stack trace selects all and copies, which puts
			// the text on the system clipboard.
			TextEditor te = new TextEditor();
			te.content = new GUIContent (CONDITION + "\n\n" + STACK);
			te.SelectAll ();
			te.Copy ();
				

			 

			MessageBox.active = true;

			MessageBox.show (CONDITION + "\n\n" + STACK, null,false);

			

				
			}
			
		}

    }
