/*
 * Tracks encoded messages that are waiting for delivery and runs a callback for each one once its
 * delivery is reported. Three dictionaries share one generated id per registration: the encoded
 * text, the caller's original dictionary and the callback. AddTarget fills all three.
 * NotifyDelivered finds the id by matching the encoded text, invokes the callback with the
 * original dictionary, and then removes all three entries.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 送信したメッセージの到達を確認する
/// </summary>
public class DeliveryObserver
{

    /// <summary>
    /// Keyed by the id made in AddTarget; the value is the encoded message text that findByMessage
    /// compares against.
    /// </summary>
    private Dictionary<string, string> idMessage;

    private Dictionary<string, Dictionary<string, string>> idMessageDict;

    private Dictionary<string, OnDelivered> idFunc;

    public DeliveryObserver()
    {
        idMessage = new Dictionary<string, string>();
        idMessageDict = new Dictionary<string, Dictionary<string, string>>();
        idFunc = new Dictionary<string, OnDelivered>();
    }
    void Start()
    {
    }

    /// <summary>
    /// 対象のメッセージをリストに登録する
    /// </summary>
    public void AddTarget(string mes, Dictionary<string, string> mesDict, OnDelivered f)
    {
        // Dictionary.Add throws if generateUniqueId returns an id that is still pending.
        string randomstr = ScreenUtil.generateUniqueId(5);
        idMessage.Add(randomstr, mes);
        idMessageDict.Add(randomstr, mesDict);
        idFunc.Add(randomstr, f);
    }

    /// <summary>
    /// メッセージからIDを探す
    /// </summary>
    private string findByMessage(string mes)
    {
        // This is a linear scan, so if two pending entries hold identical text, the first one
        // enumerated wins.
        foreach (KeyValuePair<string, string> kv in idMessage)
        {
            if (kv.Value == mes)
                return kv.Key;
        }

        return null;
    }



    /// <summary>
    /// 返事が完了したら情報を削除する
    /// </summary>
    private void cleanAfterDelivered(string id)
    {
        idMessage.Remove(id);
        idMessageDict.Remove(id);
        idFunc.Remove(id);
    }

    /// <summary>
    /// IDに対して返事する
    /// </summary>
    public void NotifyDelivered(string mes)
    {
        Debug.Log("delivered:" + mes);
        string id = findByMessage(mes);
        // Unknown or already delivered messages are ignored, so a repeated notification does
        // nothing.
        if (id == null)
            return;

        OnDelivered func = idFunc[id];
        if (func != null)
        {
            Debug.Log("callback is calling...");
            // The callback receives the caller's original, unescaped dictionary rather than the
            // encoded form.
            func(idMessageDict[id]);
        }


        //返事完了によって不要になったデータは削除する
        cleanAfterDelivered(id);
    }

    /// <summary>
    /// 届け終えた後の処理を宣言するためのデリゲート
    /// </summary>
    public delegate void OnDelivered(Dictionary<string, string> message);
}
