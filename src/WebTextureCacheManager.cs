/*
 * Keeps web textures in memory and in files under persistentDataPath named by the URL's MD5 hash.
 * GetTexture answers from memory, else reads the file, else downloads; file reads and downloads
 * each run at most three at a time and queue the rest. dicRequestTexture holds the callbacks
 * waiting on a URL, so a second request joins the first instead of loading again. When a load
 * ends, every waiting callback gets the texture or null, and the texture is cached. Downloads are
 * also saved to disk, and half a second later one queued job starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;

public class WebTextureCacheManager : SceneSingleton<WebTextureCacheManager>
{
	private Dictionary<string, Texture2D> dicTextureCache;
	private Dictionary<string, List<WebTextureCacheCallback>> dicRequestTexture;
	private List<string> waitingJobList;
	private List<string> waitingLoadingJobList;
	private int CurrentCoroutineCount;
	private int MaxtCoroutineCount = 3;
	private int CurrentLoadingCoroutineCount;

	private void Awake()
	{
		// A second instance destroys itself, leaving its dictionaries null.
		WebTextureCacheManager[] managerList = FindObjectsOfType(typeof(WebTextureCacheManager)) as WebTextureCacheManager[];
		if(managerList.Length > 1)
		{
			Destroy(gameObject);
		}
		else {
			gameObject.name = this.GetType().ToString();
			DontDestroyOnLoad(this);
			dicTextureCache = new Dictionary<string, Texture2D>();
			dicRequestTexture = new Dictionary<string, List<WebTextureCacheCallback>>();
			waitingJobList = new List<string>();
			waitingLoadingJobList = new List<string>();
			CurrentCoroutineCount = 0;
			CurrentLoadingCoroutineCount = 0;
		}
	}

	void Start () 
	{

	}
	
	void Update () 
	{
	
	}

	/// <summary>
	/// Drops queued downloads and their callback lists without answering them, so a later request
	/// for such a URL starts a new download.
	/// </summary>
	public void RemoveWaitingJob()
	{
		// Only queued downloads are dropped; queued file reads still run.
		foreach(string url in waitingJobList)
		{
			dicRequestTexture.Remove(url);
		}
		waitingJobList.Clear();
	}

	public void addTexture(string url, Texture2D texture)
	{
		// The cache is null on an instance that destroyed itself in Awake; Dictionary.Add throws
		// if the URL is already cached.
		if(dicTextureCache == null) return;

		dicTextureCache.Add(url, texture);
	}

	public void GetTexture(string url, WebTextureCacheCallback callback)
	{
		// A null callback only fills the cache: it gets nothing, and a URL already in memory needs
		// nothing more.
		if(dicTextureCache.ContainsKey(url))
		{
			if(callback != null)
				callback(dicTextureCache[url]);
			return;
		}

		string filename = MD5Sum(url);
		string path = Application.persistentDataPath + "/" + filename;

		if(File.Exists(path))
		{
			loadTextureFromFile(path, url, callback);
		}
		else {
			downloadImage(url, callback);
		}
	}

	private void downloadImage(string url, WebTextureCacheCallback callback)
	{
		// The first request for a URL makes its callback list and starts or queues the download;
		// later requests only join the list and wait.
		if(!dicRequestTexture.ContainsKey(url))
		{
			List<WebTextureCacheCallback> list = new List<WebTextureCacheCallback>();
			list.Add(callback);
			dicRequestTexture.Add(url, list);
		}
		else 
		{
			List<WebTextureCacheCallback> list = dicRequestTexture[url];
			list.Add(callback);
			return;
		}

		// StartCoroutine runs the coroutine up to its first yield, so the count rises before the
		// next request checks it.
		if(CurrentCoroutineCount < MaxtCoroutineCount)
		{
			StartCoroutine(coDownloadImage(url));
		}
		else {
			waitingJobList.Add(url);
		}
	}

	private IEnumerator coDownloadImage(string url)
	{
		CurrentCoroutineCount++;

		WWW www = new WWW(url);
		yield return www;

		// Each read of www.texture makes a new texture, so it is read once and shared.
		Texture2D texture = string.IsNullOrEmpty(www.error) ? www.texture : null;

		if(dicRequestTexture.ContainsKey(url))
		{
			List<WebTextureCacheCallback> requestList = dicRequestTexture[url];
			foreach(WebTextureCacheCallback callback in requestList)
			{
				// A null callback only asked to fill the cache.
				if(callback == null)
					continue;
				if(!string.IsNullOrEmpty(www.error))
					callback(null);
				else 
					callback(texture);
			}
			requestList.Clear();
			dicRequestTexture.Remove(url);
		}

		if(string.IsNullOrEmpty(www.error))
		{
			addTexture(url, texture);

			string filename = MD5Sum(url);
			SaveFile(texture, filename);
		}
		www.Dispose();

		CurrentCoroutineCount--;
		
		// Each finished download starts at most one queued job, 0.5 s later, through
		// ProcessNextJob.
		Invoke("ProcessNextJob", 0.5f);
	}

	private void ProcessNextJob()
	{
		if(CurrentCoroutineCount < MaxtCoroutineCount && waitingJobList.Count > 0)
		{
			string url = waitingJobList[0];
			waitingJobList.RemoveAt(0);
			StartCoroutine(coDownloadImage(url));
		}
	}

	private void loadTextureFromFile(string path, string key, WebTextureCacheCallback callback)
	{
		// Shares the request list with downloads, so a URL already being read or downloaded gains
		// only another callback.
		if(!dicRequestTexture.ContainsKey(key))
		{
			List<WebTextureCacheCallback> list = new List<WebTextureCacheCallback>();
			list.Add(callback);
			dicRequestTexture.Add(key, list);
		}
		else 
		{
			List<WebTextureCacheCallback> list = dicRequestTexture[key];
			list.Add(callback);
			return;
		}


		if(CurrentLoadingCoroutineCount < MaxtCoroutineCount)
		{
			StartCoroutine(coLoadTextureFromFile(path, key));
		}
		else {
			// Queued by URL; ProcessNextLoadingJob rebuilds the file path from it.
			waitingLoadingJobList.Add(key);
		}
	}

	private IEnumerator coLoadTextureFromFile(string path, string key)
	{
		CurrentLoadingCoroutineCount++;

		WWW www = new WWW("file://" + path);
		yield return www;

		// As for a download, a failed read gives callbacks null and caches nothing.
		Texture2D texture = string.IsNullOrEmpty(www.error) ? www.texture : null;

		if(dicRequestTexture.ContainsKey(key))
		{
			List<WebTextureCacheCallback> requestList = dicRequestTexture[key];
			foreach(WebTextureCacheCallback delCallback in requestList)
			{
				if(delCallback != null)
					delCallback(texture);
			}
			requestList.Clear();
			dicRequestTexture.Remove(key);
		}

		// Only downloads are written to disk; a file read just fills the memory cache.
		if(texture != null)
			addTexture(key, texture);
		www.Dispose();
	
		CurrentLoadingCoroutineCount--;
		
		Invoke("ProcessNextLoadingJob", 0.5f);
	}

	private void ProcessNextLoadingJob()
	{
		if(CurrentLoadingCoroutineCount < MaxtCoroutineCount && waitingLoadingJobList.Count > 0)
		{
			string url = waitingLoadingJobList[0];
			waitingLoadingJobList.RemoveAt(0);

			string filename = MD5Sum(url);
			string path = Application.persistentDataPath + "/" + filename;

			StartCoroutine(coLoadTextureFromFile(path, url));
		}
	}

	private void SaveFile(Texture2D texture, string filename) 
	{
		// Saved as PNG whatever format the download had.
		byte[] bytes = texture.EncodeToPNG();
		File.WriteAllBytes(Application.persistentDataPath + "/" + filename, bytes);
	}

	/// <summary>
	/// Hashes the URL's UTF-8 bytes with MD5 and writes each of the 16 bytes as two lowercase hex
	/// digits, a byte of 10 giving "0a", for a 32-character file name.
	/// </summary>
	private string MD5Sum(string strToEncrypt)
	{
		UTF8Encoding ue = new UTF8Encoding();
		byte[] bytes = ue.GetBytes(strToEncrypt);

		// hash bytes
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		byte[] hashBytes = md5.ComputeHash(bytes);
		
		// Convert the hashed bytes to a string (base 16)
		string hashString = "";
		
		for (int i = 0; i < hashBytes.Length; i++)
		{
			hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
		}
		
		return hashString.PadLeft(32, '0');
	}
}
