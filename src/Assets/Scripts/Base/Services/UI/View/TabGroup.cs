using UnityEngine;

namespace Assets.Scripts.Base.Services.UI.View
{
    /// <summary>
    /// Shows one of its states at a time; a state's index is its place in SetStates.
    /// </summary>
    public class TabGroup : MonoBehaviour
    {
        private Component[] states = new Component[0];

        public void SetStates(params Component[] states)
        {
            this.states = states;
        }

        public void SetTab(int index)
        {
            for (int i = 0; i < states.Length; i++)
            {
                states[i].gameObject.SetActive(i == index);
            }
        }
    }
}
