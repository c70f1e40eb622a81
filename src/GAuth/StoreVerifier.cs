/*
 * Checks store purchase receipts by posting them, with the user id, to fixed receipt-check
 * endpoints through unsigned SimpleHttp.Post. LitJson maps the JSON reply onto Status, and the
 * callback gets true only when its status field equals "succeeded". Any other value, a missing
 * field or any request failure gives false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace GAuth
{
    public class StoreVerifier
    {
        private StoreVerifier()
        {
        }
        
		private static string API_ENTRYPOINT = "http://gauth.gameservice.example";
		
        public static void VerifyiOS(string userId, string receipt, Action<bool> callback)
        {
			Dictionary<string, string> param = new Dictionary<string, string>(){
                {"userid", userId},
                {"receipt", receipt}
            };
            // The callback is called only from inside SimpleHttp's success or failure handlers, so
            // it arrives through their ThreadUtil.Handle delivery.
            SimpleHttp.Post(API_ENTRYPOINT + "/receipts/ios/check", param, (json) =>
            {
                Status status = JsonMapper.ToObject<Status>(json);
                if (status.status == "succeeded")
                {
                    callback(true);
				} else
				{
					callback(false);
				}
            }, (we) =>
            {
                callback(false);
            });
        }

        public static void VerifyAndroid(string userId, string signature, string storedata, string applicationId, Action<bool> callback)
        {
			// Unlike the iOS check, the Android check sends the signature and store data plus the
			// applicationId.
			Dictionary<string, string> param = new Dictionary<string, string>(){
                {"userid", userId},
                {"signature", signature},
                {"data", storedata},
                {"applicationId", applicationId}
            };
            
			SimpleHttp.Post(API_ENTRYPOINT + "/receipts/android/check", param, (json) =>
			{
                Status status = JsonMapper.ToObject<Status>(json);
                if (status.status == "succeeded")
                {
                    callback(true);
				} else
				{
					callback(false);
				}
            }, (we) =>
            {
                callback(false);
            });
        }
        
        /// <summary>
        /// Reply shape read by both checks; only status is compared.
        /// </summary>
        public class Status
        {
            public string status;
        }
    }
}
