/*
 * One daily-bonus entry. SetDailyBonus binds a bonus, or hides the object when given null.
 * UpdateStatus opens the prize box and shows the description once the bonus ID is at or below the
 * payable index.
 */
using UnityEngine;

public class UI_DailyBonus : ELEZ_ButtonGroup
{
    public SpriteText DayText;
    public SpriteText Content;
    public UI_SwitchObject PrizeBox;

    private DailyBonus mBonus;

    public void SetDailyBonus(DailyBonus iBonus)
    {
        mBonus = iBonus;
        if(mBonus == null)
        {
            gameObject.SetActiveRecursively(false);
            return;
        }
        gameObject.SetActiveRecursively(true);
        DayText.Text = mBonus.Name;
        UpdateStatus(DailyBonuses.GetPayableBonusIndex(), true);
    }

    public void UpdateStatus(int iPayableIndex)
    {
        UpdateStatus(iPayableIndex, false);
    }

    public void UpdateStatus(int iPayableIndex, bool iIsAnimation)
    {
        if(mBonus == null)
        {
            return;
        }
        
        // Example: ID 3 with payable index 5 is payable. The description is written only when
        // payable; otherwise the existing text is left as it is.
        bool aIsPayable = (mBonus.ID <= iPayableIndex);
        PrizeBox.SetState(aIsPayable);

        if(aIsPayable)
        {
            Content.Text = mBonus.Description.Get();
        }
    }

    protected override void Awake()
    {
        base.Awake();
        mBonus = null;
    }
}
