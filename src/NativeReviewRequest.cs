/*
 * Sends the player to a fixed review web page through Unity's OpenURL.
 */
using UnityEngine;

public class NativeReviewRequest
{
    public static void RequestReview()
    {
        Application.OpenURL("http://gamestudio.example/review");
    }
}
