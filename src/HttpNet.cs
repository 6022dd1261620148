/*
 * Sends a form with name, imei, level, totalPeople and package to url as one POST. When the
 * request completes, it logs either the status code or the error's message.
 */
using System.Collections.Generic;
using System.Net.Http;
using UnityEngine;

namespace Game.CrazyBus.Scripts
{
    /// <summary>
    /// Posts the first-launch report to url, a setting of its scene object.
    /// </summary>
    public class HttpNet : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so callers reach the scene object only after it has woken.
        /// </summary>
        public static HttpNet instance;
        /// <summary>
        /// One static client serves every request rather than each call making its own.
        /// </summary>
        private static readonly HttpClient client = new HttpClient();
        public string url = "http://127.0.0.1:5050/";

        private void Awake()
        {
            instance = this;
        }

        public void SendMes(string name, string imei, int level, int totalPeople, string package)
        {
            FormUrlEncodedContent form = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                {"name", name}, {"imei", imei}, {"level", level.ToString()}, {"totalPeople", totalPeople.ToString()},
                {"package", package}
            });
            // The continuation runs when the request finishes; on failure it logs the inner
            // exception's message, otherwise the response status code.
            client.PostAsync(url, form).ContinueWith(task =>
                Debug.Log("report: " + (task.IsFaulted ? task.Exception.InnerException.Message : task.Result.StatusCode.ToString())));
        }
    }
}
