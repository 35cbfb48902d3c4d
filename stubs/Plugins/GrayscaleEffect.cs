// Stand-in for the grayscale camera image effect (GrayscaleEffect): nothing is drawn, the game only
// turns it on and off.
using UnityEngine;

public class GrayscaleEffect : MonoBehaviour
{
}
