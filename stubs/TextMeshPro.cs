// Substituto do TextMeshPro: nao e o pacote, so os textos, campos de entrada e o dropdown
// que os scripts usam, guardando os valores sem desenhar nada.
using UnityEngine;
using UnityEngine.Events;

namespace TMPro
{
    public class TMP_Text : Component
    {
        public string text { get; set; } = "";
    }

    public class TMP_InputField : Component
    {
        public string text { get; set; } = "";
    }

    public class TMP_Dropdown : Component
    {
        private int selected;

        public UnityEvent<int> onValueChanged { get; set; } = new UnityEvent<int>();

        // Como no TextMeshPro, mudar o valor avisa os ouvintes de onValueChanged
        public int value
        {
            get { return selected; }
            // Any int is kept here; TextMeshPro clamps it to the options.
            set
            {
                if (value != selected)
                {
                    selected = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }
}
