/*
 * Sends HTTP requests after SetToken supplies an access token, and exposes an OnTokenExpired
 * event. Delete, post and put return the raw HttpResponseMessage, while the generic methods return
 * content as T. DeserializeResponseAsync turns a response and its content string into T. Two post
 * variants accept an HttpPostHeader.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Jetty_Mobile.Models.Common;

namespace Jetty_Mobile.Services.HttpRequestor;

public interface IHttpRequester
{
    event EventHandler OnTokenExpired;
    void SetToken(string accessToken);
    Task<HttpResponseMessage> DeleteAsync(string url, object data = null);
    Task<T> GetAsync<T>(string url);
    Task<HttpResponseMessage> PostAsync(string url, object data = null);
    Task<T> PostAsyncWithCustomResult<T>(string url, object data = null);
    Task<T> PostAsyncWithCustomContentResult<T>(string url, object data = null,HttpPostHeader customHeader = null);
    Task<ResultObject> PostAsyncWithResultObject(string url, object data);
    Task<HttpResponseMessage> PutAsync(string url, object data = null);
    Task<T> DeserializeResponseAsync<T>(HttpResponseMessage response, string content);
    Task<T> PostAsyncWithCustomResultAndCustomHeader<T>(string url, object data, HttpPostHeader customHeader);
}
