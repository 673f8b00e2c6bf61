/*
 * A pooled message record: Instantiate takes an instance from Pool<Notification> and sets message
 * and sender, while Dispose clears every field and gives userInfo a new empty dictionary, so
 * earlier entries are not kept.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Notification : Pool<Notification>
{
    public string message;
    public GameObject sender;
    public IDictionary userInfo = new Dictionary<string, object>();
    public object[] datas;

    public override void Dispose()
    {
        message = null;
		sender = null;
        userInfo = new Dictionary<string, object>();
        datas = null;
    }

    public static Notification Instantiate(string message, GameObject sender)
    {
        Notification notification = Pool<Notification>.Instantiate();

        notification.message = message;
        notification.sender = sender;

        return notification;
    }
}
