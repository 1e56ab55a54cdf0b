/*
 * Stand-in for TextMesh Pro's UI text: it holds the text it shows.
 */
using UnityEngine;

namespace TMPro
{
  public class TextMeshProUGUI : Behaviour
  {
    public string text = "";
  }
}
