// Stand-in for the font asset's EasyFontTextMesh (not the real asset): it keeps its text; nothing is drawn.
using UnityEngine;

public class EasyFontTextMesh : MonoBehaviour
{
    public string Text { get; set; }
}
