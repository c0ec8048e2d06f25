/*
 * Loads an area prefab from an asset bundle when something enters the trigger. It places the
 * prefab at the given position, with an optional rotation. The bundle comes from a local file path
 * built from the zone's container and is cached by version. A load happens at most once, because
 * isLoaded is set after either outcome.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class DynamicLoad : MonoBehaviour {
	
	public string zone;
	public string areaName;
	public Vector3 position;
	public bool doRotation;
	public Vector3 rotation;
	private bool isLoaded;
	private bool imLoading;
	private ThreadPriority threadPriority;
	
	
	private void OnTriggerEnter (Collider coli)
	{
		base.StopCoroutine ("releaseBundle");
		// imLoading stops a second coroutine from starting while a load is running.
		if (!this.isLoaded && !this.imLoading) {
			this.imLoading = true;
			base.StartCoroutine ("asyncLoad");
		}
	}
	
	
	private IEnumerator asyncLoad ()
	{
		Application.backgroundLoadingPriority = this.threadPriority;
		string finalPath = "file://" + GameManager.GetInstance ().getObbContainer (this.zone) + "/" + this.zone;
		// The cache must be ready before LoadFromCacheOrDownload is called.
		while (!Caching.ready) {
			yield return null;
		}
		using (WWW www = WWW.LoadFromCacheOrDownload (finalPath, GameManager.GetInstance ().getObbVersion ())) {
			www.threadPriority = this.threadPriority;
			yield return www;
			if (!string.IsNullOrEmpty (www.error)) {
				Debug.LogError ("Error on dynamic load: " + finalPath + ". Error: " + www.error);
			} else {
				AssetBundle bundle = www.assetBundle;
				AssetBundleRequest request = bundle.LoadAsync (this.areaName, typeof(Transform));
				yield return request;
				if (this.doRotation) {
					UnityEngine.Object.Instantiate (request.asset, this.position, Quaternion.Euler (this.rotation));
				} else {
					UnityEngine.Object.Instantiate (request.asset, this.position, Quaternion.identity);
				}
				// Unload(false) frees the bundle data but keeps the instantiated objects.
				bundle.Unload (false);
			}
		}
		this.isLoaded = true;
		this.imLoading = false;
	}
}
