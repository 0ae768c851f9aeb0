/*
 * Drives an NPC's animator through four bool parameters. Each has its own setter, and SetDefault
 * clears all four together.
 */
using UnityEngine;

public class NpcAnim : MonoBehaviour
{
    private Animator animator;
    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    
    /// <summary>
    /// None of the setters clears the other bools, so call SetDefault before switching poses to
    /// keep only one of them true.
    /// </summary>
    public void SetQiantai()
    {
        animator.SetBool("isQiantai", true);
    }

    public void SetTiaixin()
    {
        animator.SetBool("isTaixin", true);
    }

    public void SetYujia()
    {
        animator.SetBool("isYujia", true);
    }

    public void SetShoushu()
    {
        animator.SetBool("isShoushu", true);
    }

    public void SetDefault()
    {
        animator.SetBool("isQiantai", false);
        animator.SetBool("isTaixin", false);
        animator.SetBool("isYujia", false);
        animator.SetBool("isShoushu", false);
    }

}
