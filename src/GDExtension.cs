/*
 * Adds SetClick, which appends a listener to a button's onClick and leaves earlier listeners in
 * place.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public static class GDExtension {
	public static void SetClick(this Button bt, UnityAction callback) {
		bt.onClick.AddListener (callback);
	}
}
