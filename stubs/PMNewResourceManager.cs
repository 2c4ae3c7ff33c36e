// Stand-in for the publisher SDK's resource manager: a tag-to-resource registry loading from Resources or a file.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class PMNewResourceManager
{
	class Entry { public PMNResourceType type; public string source; public bool internet; public UnityEngine.Object loaded; }

	static Dictionary<string, Entry> entries = new Dictionary<string, Entry>();
	public static bool ChacheOnlyOnDemand;
	public static event Action<UnityEngine.Object, string> ResourceLoadedEvent;
	public static event PMNAction<string> FailToLoadResourceEvent;

	public static void AddResourceFromUnity(PMNResourceType type, string tag, string path) { entries[tag] = new Entry { type = type, source = path }; }
	public static void AddResourceFromInternet(PMNResourceType type, string tag, string url, bool cache) { entries[tag] = new Entry { type = type, source = url, internet = true }; }
	public static void DeleteResource(string tag) { entries.Remove(tag); }
	public static bool IsReourceExist(string tag) { return entries.ContainsKey(tag); }
	public static bool IsResourceLoaded(string tag) { Entry e; return entries.TryGetValue(tag, out e) && e.loaded != null; }
	public static void ReleaseResource(string tag) { Entry e; if (entries.TryGetValue(tag, out e)) e.loaded = null; }

	public static bool TryGetLoadedResource(string tag, ref UnityEngine.Object obj)
	{
		Entry e;
		if (!entries.TryGetValue(tag, out e) || e.loaded == null) return false;
		obj = e.loaded;
		return true;
	}

	/// <summary>Answers after the call returns; only a file address or path loads from the internet here.</summary>
	public static void LoadResource(string tag)
	{
		Entry e;
		entries.TryGetValue(tag, out e);
		Runtime.Schedule(0, () =>
		{
			if (e != null) e.loaded = e.internet ? FromFile(e) : Resources.Load(e.source);
			if (e != null && e.loaded != null) { if (ResourceLoadedEvent != null) ResourceLoadedEvent(e.loaded, tag); }
			else if (FailToLoadResourceEvent != null) FailToLoadResourceEvent(tag);
		});
	}

	static UnityEngine.Object FromFile(Entry e)
	{
		string path = e.source.StartsWith("file://") ? new Uri(e.source).LocalPath : e.source;
		if (path.Contains("://") || !File.Exists(path)) return null;
		UnityEngine.Object o = e.type == PMNResourceType.Texture ? (UnityEngine.Object)new Texture2D() : new AudioClip();
		o.name = Path.GetFileName(path);
		return o;
	}
}
