/*
 * Unity component that, on Start, creates a Client and makes one unsigned GET to /user/detail with
 * id and pass parameters. It logs the body on success, or the status, message and body on failure.
 */
using UnityEngine;
using System.Collections.Generic;
using GAuth;

public class GAuthSample : MonoBehaviour
{
    void Start()
    {
        Client client = new Client("testapp", "http://api.gameservice.example", "testid");
        client.Get("/user/detail", new Dictionary<string, string>()
                       {
            {"id" , "sampleuser"},
            {"pass" , "<password>"},
        }, Succeeded, Failed);
    }

    void Succeeded(string mes)
    {
        Debug.Log("Success: " + mes);
    }

    /// <summary>
    /// A statusCode of 0 here means no HTTP response arrived.
    /// </summary>
    void Failed(Client.HTTPError err)
    {
        Debug.Log(err.statusCode + " : " + err.message + " : " + err.body);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
