// Stand-in for Unity's Camera: settings kept as set, and point conversions for a camera that looks down +z
// from its position without rotation, over its rect of the fixed Screen; nothing is drawn.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public Camera()
		{
			cullingMask = -1;
			fieldOfView = 60f;
			orthographicSize = 5f;
			nearClipPlane = 0.3f;
			rect = new Rect(0f, 0f, 1f, 1f);
		}

		/// <summary>The enabled camera tagged "MainCamera" in an active object; when there is none, one is made
		/// (an object "Main Camera" carrying a camera), since a headless run has no scene file to bring it.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera camera in FindObjectsOfType<Camera>())
				{
					if (camera.enabled && camera.gameObject.activeInHierarchy && camera.CompareTag("MainCamera"))
					{
						return camera;
					}
				}
				GameObject obj = new GameObject("Main Camera");
				obj.tag = "MainCamera";
				return obj.AddComponent<Camera>();
			}
		}

		public int cullingMask { get; set; }

		public float fieldOfView { get; set; }

		public bool orthographic { get; set; }

		public float orthographicSize { get; set; }

		public float nearClipPlane { get; set; }

		/// <summary>The part of the screen the camera draws to, in 0..1 of the screen.</summary>
		public Rect rect { get; set; }

		float pixelX
		{
			get { return rect.x * Screen.width; }
		}

		float pixelY
		{
			get { return rect.y * Screen.height; }
		}

		float pixelWidth
		{
			get { return rect.width * Screen.width; }
		}

		float pixelHeight
		{
			get { return rect.height * Screen.height; }
		}

		// Half the height of the view at the given distance in front of the camera.
		float HalfHeightAt(float distance)
		{
			if (orthographic)
			{
				return orthographicSize;
			}
			return distance * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
		}

		/// <summary>A viewport point (0..1 across the camera's rect, z = distance from the camera) as a world point.</summary>
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfHeight = HalfHeightAt(position.z);
			float halfWidth = halfHeight * pixelWidth / pixelHeight;
			Vector3 origin = transform.position;
			return new Vector3(
				origin.x + (position.x - 0.5f) * 2f * halfWidth,
				origin.y + (position.y - 0.5f) * 2f * halfHeight,
				origin.z + position.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 origin = transform.position;
			float distance = position.z - origin.z;
			float halfHeight = HalfHeightAt(distance);
			float halfWidth = halfHeight * pixelWidth / pixelHeight;
			return new Vector3(
				(position.x - origin.x) / (2f * halfWidth) + 0.5f,
				(position.y - origin.y) / (2f * halfHeight) + 0.5f,
				distance);
		}

		/// <summary>A screen point (pixels, z = distance from the camera) as a world point.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3((position.x - pixelX) / pixelWidth, (position.y - pixelY) / pixelHeight, position.z));
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 viewport = WorldToViewportPoint(position);
			return new Vector3(pixelX + viewport.x * pixelWidth, pixelY + viewport.y * pixelHeight, viewport.z);
		}
	}
}
