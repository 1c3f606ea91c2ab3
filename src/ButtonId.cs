using UnityEngine;

public class ButtonId : MonoBehaviour
{
    int idbutton;

    public CasesSort cs;
    public void GetId()
    {
        // The object name must be the case index as digits; CreateCases sets it that way, and
        // int.Parse throws on anything else.
        idbutton = int.Parse(this.name);
        cs.caseOpenButton(idbutton);
    }
}
