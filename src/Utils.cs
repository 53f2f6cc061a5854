/*
 * Static helpers: combined world bounds of an object's direct renderer children,
 * BinaryFormatter-to-Base64 serialization, random values from Vector2 ranges, a random sign and an
 * in-place array shuffle.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System;
using System.IO;
using UnityEngine;


public class Utils : MonoBehaviour
{
		

	public  Utils ()
	{
	}


	public static Bounds GetBoundsByParent(GameObject parentObject) {
			Vector3 pos = Vector3.zero;
			int countWithoutRenderComponents = 0;

			foreach (Transform child in parentObject.transform){
					if (child.gameObject.GetComponent<Renderer>()) {
							pos += child.gameObject.GetComponent<Renderer>().bounds.center;
					}
					else {
						countWithoutRenderComponents++;
					}
			}

			// Averages the centers of children that have a Renderer; Max(1, ...) avoids dividing
			// by zero, and when no child has one the bounds stay at the origin with zero size.
			pos /= Math.Max(1, parentObject.transform.childCount - countWithoutRenderComponents);

			Bounds bounds = new Bounds(pos, Vector3.zero);
			foreach (Transform child in parentObject.transform)
			{
				if (child.gameObject.GetComponent<Renderer>()) {
					bounds.Encapsulate(child.gameObject.GetComponent<Renderer>().bounds);
				}
			}

			return bounds;
		}

	public string ToBase64(object input){
			byte[] data;

			using (MemoryStream ms = new MemoryStream()) {
					BinaryFormatter bf = new BinaryFormatter();
					// BinaryFormatter throws if input or anything it references is not
					// serializable.
					bf.Serialize(ms, input);
					data = ms.ToArray();
			}	 
			return Convert.ToBase64String(data);
	}

	public static float Rand(Vector2 range){
		return UnityEngine.Random.Range(range.x, range.y);
	}

	public static int RandInt(Vector2 range){
		// Fractions are truncated and the integer Range excludes its max: Vector2(1, 4) yields 1,
		// 2 or 3.
		return UnityEngine.Random.Range((int)range.x, (int)range.y);
	}

	public static int RandSign(){
		if (UnityEngine.Random.value >= 0.5f) return 1;
		return -1;
	}

	public static void Shuffle(GameObject[] deck){
		for (int i = 0; i < deck.Length; i++) {
			GameObject temp = deck[i];
			// Each slot swaps with a random slot from itself to the end, so every order is equally
			// likely.
			int randomIndex = UnityEngine.Random.Range(i, deck.Length);
			deck[i] = deck[randomIndex];
			deck[randomIndex] = temp;
		}
	}



}


/* End of Utils.cs */
