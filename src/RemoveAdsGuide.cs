/*
 * Aligns the placeholder ruby balance with the real one on InitGuide; GotIt has no effect here.
 */
using UnityEngine;
using DG.Tweening;

public class RemoveAdsGuide : NoviceGuide
{
    public Transform rubyBalanceTrans;
    public Transform fakeRubyBalanceTrans;

    public RemoveAdsGuide()
    {
    }

    public void InitGuide()
    {
        fakeRubyBalanceTrans.position = rubyBalanceTrans.position;
    }
    
    public void GotIt()
    {
    }
}
