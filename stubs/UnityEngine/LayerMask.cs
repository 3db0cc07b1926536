// Stand-in for Unity's LayerMask: layer names and numbers, Unity's built-in layers plus the game's
// own from layers.txt in the resources folder (lines "<number> <name>").
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public struct LayerMask
	{
		public int value;
		static Dictionary<int, string> s_names;

		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }

		static Dictionary<int, string> names
		{
			get
			{
				if (s_names != null) return s_names;
				s_names = new Dictionary<int, string> { { 0, "Default" }, { 1, "TransparentFX" }, { 2, "Ignore Raycast" }, { 4, "Water" }, { 5, "UI" } };
				string path = Path.Combine(Resources.root, "layers.txt");
				if (File.Exists(path))
					foreach (string line in File.ReadAllLines(path))
					{
						string[] parts = line.Trim().Split(new[] { ' ' }, 2);
						// Any number is taken from the file, also one outside 0 to 31, though
						// Unity has only those 32 layers.
						if (parts.Length == 2 && int.TryParse(parts[0], out int n)) s_names[n] = parts[1].Trim();
					}
				return s_names;
			}
		}

		public static int NameToLayer(string layerName)
		{
			foreach (KeyValuePair<int, string> kv in names) if (kv.Value == layerName) return kv.Key;
			return -1;
		}
		public static string LayerToName(int layer) { return names.TryGetValue(layer, out string n) ? n : string.Empty; }
	}
}
