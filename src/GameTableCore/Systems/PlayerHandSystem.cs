namespace GameTableCore.Systems
{
    using GameTableCore.Components;
    using model;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Система  которая раскладывает карты игрока по его зонам, использует два компонента PlayerHadnAnimationComponent и PlayerHandStandAnimationComponent
    /// для каждой зоны карт находится соответствующее место в компоненте(заборе)
    /// </summary>
    public class PlayerHandSystem : MonoBehaviour
    {

        /// <summary>
        /// кэш карт распределенных по зонам
        /// </summary>
        private Dictionary<int, Element> _curentCardsInHand;


        /// <summary>
        /// компонент содержащий внутри себя группы логических зон(real zone) интерполяцией между которыми карты игрока определяют свое расположение и внешний вид
        /// </summary>
        private PlayerHandAnimationComponent _animationComponent;

        /// <summary>
        /// логический кэщ для того чтобы хранить отредактированные игровые данные данные карт игрока 
        /// </summary>
        private List<int> _addedCardInHand;

        /// <summary>
        /// данные о карте нажатой с помощью курсора или аналога(выводится для игрока как цель перетаскивания нажатой карты)
        /// </summary>
        private int _selectedHandCard = -1;

        
        /// <summary>
        /// Without the animation component the error is logged, but Update will still call it and
        /// fail.
        /// </summary>
        private void Awake()
        {
            _animationComponent = GetComponentInChildren<PlayerHandAnimationComponent>();
            if (_animationComponent == null)
            {
                Debug.LogError("PlayerHandSystem need in children PlayerHandAnimationComponent!!!");
            }
        }

        private void Update()
        {
            if (ResetGameSystem.NeedToReset)
            {
                // During a reset nothing is laid out that frame; caches are only cleared, not
                // rebuilt, until the next frame.
                Reset();
                return;
            }
            
            // Пересоздадим кэш если он пуст или мы вошли в режим/лобби/комнату с другой компоновкой стола
            if (GameTableSystem.Instance.IsHardMergeVisualDataToGameData ||
                _addedCardInHand == null || _curentCardsInHand == null)
            {
                // On a hard merge every card in the hand is treated as newly added on the next
                // pass.
                _curentCardsInHand = new Dictionary<int, Element>();
                _addedCardInHand = new List<int>(GameTableSystem.Instance.CardsToPlaces.Length);
            }

            // Очистим кэш деформаций если он был устаревшим с прошлого раза
            if (_addedCardInHand.Count > 0)
            {
                // Holds only the card indices added this frame; it is emptied at the start of each
                // frame.
                _addedCardInHand.Clear();
            }

            // для каждого физического места
            for (int i = 0; i < GameTableSystem.Instance.CardsToPlaces.Length; i++)
            {
                // если место для карт не отведено(и внутри массива мы получаем NULL) и если карты направлены к нашей зоне
                if (GameTableSystem.Instance.CardsToPlaces[i] != null)
                {
                    if (GameTableSystem.Instance.CardsToPlaces[i].Equals(GameTableSystem.Instance.PlayerHandZoneName) || 
                        GameTableSystem.Instance.CardsToPlaces[i].Equals("playerSelection"))
                    {
                        // если это новая карта для нас использум её и записываем в кэш карт
                        if (GameTableSystem.Instance.CardsName.ContainsKey(i))
                        {
                            // A card already in hand is kept without being added again, so only
                            // newly arrived cards are passed as added.
                            if (!_curentCardsInHand.ContainsKey(i))
                            {
                                Element currentElement = GameTableSystem.Instance.CardsName[i];
                                _addedCardInHand.Add(i);
                                // Cards in the selection area also count as hand cards, so a
                                // dragged card keeps its place in the hand cache.
                                _curentCardsInHand.Add(i,currentElement);
                            }
                            // Если карта уже была ранее то оставляем её для текущей итерации и переходим к следующей(от обновлений мы избавим метод UpdatePlayerHandSubzones)
                            continue;
                        }
                    }
                }
                // Обнуляем позицию по индексу(значит карты не для нас) если по этому индексу ничего не нашлось
                _curentCardsInHand.Remove(i);
            }


            // Добавим новые карты на руку игрока
            _animationComponent.UpdatePlayerHandSubzones(
                _curentCardsInHand,
                _addedCardInHand,
                Time.deltaTime,
                GameTableSystem.Instance.IsSetCardsTransformInOneFrame);
        }

        private void Reset()
        {
            if(_animationComponent != null)
            {
                _animationComponent.Reset();
            }

            if (_curentCardsInHand != null)
            {
                _curentCardsInHand.Clear();
            }

            if (_addedCardInHand != null)
            {
                _addedCardInHand.Clear();
            }
        }
    }
}
