using UnityEngine;
using UnityEngine.UI;

namespace DailyReward
{
    public class BossRush_PanelCLoseButton_CS : MonoBehaviour
    {
        [SerializeField] BossRushRewardsBar_CS _rewardBar; //Riferimento alla barra della ricompense di BossRush.
        [SerializeField] Coccarda_CS _coccarda;

        /// <summary>
        /// Il button si blocca durante il riempimento della barra ricompense e dopo Play, e torna
        /// cliccabile a riempimento completato, o dopo la coccarda se il Boss è sconfitto.
        /// </summary>
        private Button _button; //Riferimento al button attaccato al GameObject.


        #region Unity Callbacks

        private void Awake()
        {
            _button = GetComponent<Button>();

            GameController_CS.Instance.OnBossRushDefeated += CheckButton; //Iscrizione all'evento BossRush Defeated.
            GameController_CS.Instance.OnPlay += SetNotInteractable; //Iscrizione all'evento Play.
            _rewardBar.OnFill += SetNotInteractable; //Iscrizione all'evento on Fill della barra delle ricompense.
            _rewardBar.OnFillComplete += CheckButton; //Iscrizione all'evento On Fill Complete della barra delle ricompense.
        }

        #endregion

        #region Class Methods
        private void CheckButton()
        {
            // Se il Boss è sconfitto si aspetta la fine dell'animazione della coccarda prima di
            // permettere la chiusura del pannello.
            if (GameController_CS.Instance.BossDefeated) //Se il Boss è stato sconfitto.
            {
                SetNotInteractable(); //Rendo il button non cliccabile.
                // L'iscrizione precedente viene tolta, così a OnCoccardaShowed ne resta una sola.
                _coccarda.OnCoccardaShowed -= SetInteractable;
                _coccarda.OnCoccardaShowed += SetInteractable; //Iscrizione all'evento OnCoccardaShowed.
            }
            else
            {
                SetInteractable(); //Rendo il button cliccabile.
            }
        }

        /// <summary>
        /// Rende non clicabile il button.
        /// </summary>
        private void SetNotInteractable()
        {
            _button.interactable = false;
        }

        /// <summary>
        /// Rende il Button cliccabile
        /// </summary>
        private void SetInteractable()
        {
            _button.interactable = true;
        }

        private void OnDestroy()
        {
            GameController_CS.Instance.OnBossRushDefeated -= CheckButton; //Disiscrizione all'evento BossRush Defeated.
            _rewardBar.OnFill -= SetNotInteractable; //Disiscrizione all'evento OnFill della barra delle ricompense.
            _rewardBar.OnFillComplete -= CheckButton; //Disiscrizione all'evento OnFillComplete della barra delle ricompense.
            GameController_CS.Instance.OnPlay -= SetNotInteractable; //Disiscrizione all'evento Play.
            _coccarda.OnCoccardaShowed -= SetInteractable; //Disiscrizione all'evento OnCoccardaShowed.
        }

        #endregion
    }
}
