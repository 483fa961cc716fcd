/*
 * Numeric codes for the kinds of input control used in DocumentRouter.
 */
namespace DocumentRouter
{
    public enum CtrlTypeEnum
    {
        CtrlText = 1,
        CtrlInteger = 2,
        CtrlFloat = 3,
        CtrlDate = 4,
        CtrlCombo = 5,
        CtrlDateTime = 6,
        CtrlComboRad = 7,
        CtrlCheckBox = 8,
    }
}
