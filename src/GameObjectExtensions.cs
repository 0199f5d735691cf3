using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Helpers on Transform and GameObject.
/// </summary>
public static class GameObjectExtensions {

	/// <summary>
	/// Orders the children by name through their sibling index. Children with the same name keep
	/// their order.
	/// </summary>
	public static void SortChildren(this Transform parent) {
		List<Transform> children = new List<Transform>();
		foreach (Transform child in parent) {
			children.Add(child);
		}
		children = children.OrderBy(c => c.name, StringComparer.Ordinal).ToList();
		for (int i = 0; i < children.Count; i++) {
			children[i].SetSiblingIndex(i);
		}
	}

	public static void SetLayerRecursively(this GameObject go, int layerNumber) {
		Gate.SetLayerRecursively(go, layerNumber);
	}
}
