/*
 * Passes this object's name, parsed as a case index, to caseOpenButton.
 */
using UnityEngine;

public class ButtonId : MonoBehaviour
{
    public CasesSort cs;
    public void GetId()
    {
        cs.caseOpenButton(int.Parse(this.name));
    }
}
