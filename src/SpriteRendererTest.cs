/*
 * Sets the default sprite shader on every SpriteRenderer under the character object on Start.
 */
using UnityEngine;

public class SpriteRendererTest : MonoBehaviour {

    public GameObject character;

	void Start()
	{
        SpriteRenderer[] sprites = character.GetComponentsInChildren<SpriteRenderer>();

        Shader shader = Shader.Find("Sprites/Default");
        Debug.Log(shader);

		foreach(SpriteRenderer sprite in sprites)
		{
            // Reading material gives each renderer its own material instance, so only these
            // renderers change.
            sprite.material.shader = shader;

            Debug.Log("***");
		}
	}

	void Update()
	{
	}
}
