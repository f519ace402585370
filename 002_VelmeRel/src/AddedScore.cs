/*
 * Returns its object to the owning generator, which deactivates it so the pool can reuse it.
 */
using UnityEngine;

public class AddedScore : MonoBehaviour
{
    public AddedScoreGenerator MyAddedScoreGenerator;

    public void AnimationCompleted()
    {
        MyAddedScoreGenerator.Destroy(gameObject);
    }
}
