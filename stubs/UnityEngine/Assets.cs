// Stand-in for Unity's asset types: Texture2D (size read from the PNG header), Sprite
// (Sprite.Create over a texture) and TextAsset (the text of a .txt/.json resource).
namespace UnityEngine
{
	public class Texture2D : Object
	{
		public int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		public Vector2 pivot;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot };
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}
}
