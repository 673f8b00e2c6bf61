/*
 * Keeps a persisted map from a message key to a tick value taken from DateTime.Now, loaded and
 * saved through Utility under LOCAL_NOTIFICATION_FILE_NAME. Each method loads its own copy of the
 * map and saves the whole map back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LocalNotification 
{
	public static string LOCAL_NOTIFICATION_FILE_NAME = "schduled_notification_id_data";

	// add push notification
	public static void AddPushNotification(DateTime fireDate, string title, string message) 
	{
		long currentTimeTick = DateTime.Now.Ticks;

		Dictionary<string, long> idDictionary = Utility.loadDictionary<string, long>(LOCAL_NOTIFICATION_FILE_NAME);
		if(idDictionary.ContainsKey(message))
		{
			Debug.Log("Exist message : " + message);
			// This saves a copy without the key. The save below then writes this method's copy
			// with the new tick, which is the final stored state.
			RemovePushNotification(message);
		}
		idDictionary[message] = currentTimeTick;
		Utility.saveDictionary<string, long>(LOCAL_NOTIFICATION_FILE_NAME, idDictionary);

		message = Localization.Get(message, true);
	}

	// remove all push notifications
	public static void RemoveAllPushNotification() {

		Dictionary<string, long> idDictionary = Utility.loadDictionary<string, long>(LOCAL_NOTIFICATION_FILE_NAME);

		// Clears the whole stored map in one step.
		Utility.resetSavedData(LOCAL_NOTIFICATION_FILE_NAME);
	}

	// remove push notification
	public static void RemovePushNotification(string message) {

		Debug.Log("RemovePushNotification(" + message +")");
		Dictionary<string, long> idDictionary = Utility.loadDictionary<string, long>(LOCAL_NOTIFICATION_FILE_NAME);
		if(idDictionary.ContainsKey(message) == true)
		{
			long _id = idDictionary[message];

			Debug.Log("RemovePushNotification step 1 ->" + message + " " + _id);
			idDictionary.Remove(message);
		}
		// Saves even when the key was absent.
		Utility.saveDictionary<string, long>(LOCAL_NOTIFICATION_FILE_NAME, idDictionary);
	}


}
