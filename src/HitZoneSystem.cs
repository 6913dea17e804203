/*
 * Shows which table slots a dragged hand card may be dropped on. Each frame it reads the local
 * player's first role. For a defender it marks occupied and target subzones from the cached table
 * and the available actions, turns those marks into a state name such as "xoo", and switches the
 * TransformStates of two three-slot rows and two table objects. For an attacker it only records
 * whether the dragged card has any action. NoActionsForSelectedCard is set to true every frame and
 * stays true when nothing is dragged.
 */
using System;
using System.Collections.Generic;
using Assets.GameMode;
using static Assets.Multiplayer.MultiplayerModel;
using Assets.Scripts.GameTableCore.Systems;
using Assets.Scripts.Logs;
using Assets.Scripts.PlayerData;
using GameTableCore;
using GameTableCore.Systems;
using model;
using Zentenex.Architecture.BaseClasses;
using UnityEngine;

public class HitZoneSystem : MonoBehaviour
{
    /// <summary>
    /// Highlight rows for subzones 1–3 and 4–6; each row's last child is toggled apart from its
    /// state.
    /// </summary>
    [SerializeField]
    private TransformStates _firstRow;
    [SerializeField]
    private TransformStates _secondRow;
    /// <summary>
    /// Extra drop target for the whole table, shown next to the first row while that row has fewer
    /// than three occupied slots, otherwise next to the second.
    /// </summary>
    [SerializeField]
    private GameObject _firstTable;
    [SerializeField]
    private GameObject _secondTable;
    
    
    /// <summary>
    /// Previous role of player.
    /// </summary>
    private string _prevPlayerRole;
    /// <summary>
    /// Maps TableSubzone1..6 to 0..5; indexes 0–2 go to the first row and 3–5 to the second.
    /// </summary>
    private Dictionary<string, int> _slotNameToIndex;

    /// <summary>
    /// Per slot: 0 for nothing, -1 for occupied, 1 when the dragged card can go there.
    /// </summary>
    private int[] _firstStates;
    private int[] _secondStates;
    private bool _isTableZone;
    
    /// <summary>
    /// No actions for selected player card.
    /// </summary>
    public static bool NoActionsForSelectedCard;
    
    private void Start()
    {
        DisableAllChildren(_firstRow);
        DisableAllChildren(_secondRow);
        
        // Starts empty, so the first real role counts as a change in Update.
        _prevPlayerRole = string.Empty;
        _slotNameToIndex = new Dictionary<string, int>();

        _slotNameToIndex.Add("TableSubzone1", 0);
        _slotNameToIndex.Add("TableSubzone2", 1);
        _slotNameToIndex.Add("TableSubzone3", 2);
        _slotNameToIndex.Add("TableSubzone4", 3);
        _slotNameToIndex.Add("TableSubzone5", 4);
        _slotNameToIndex.Add("TableSubzone6", 5);

        _firstStates = new int[3];
        _secondStates = new int[3];
    }
    
    private void Update()
    {
        if (!GameLogicSelector.IsModelInitialized) {
            return;
        }

        // Assume there are no actions for player card
        NoActionsForSelectedCard = true;
        
        // Update players role
        var role = GetPlayerRole();
        // Any change to a role other than Defender resets both rows with their last child shown.
        if (_prevPlayerRole != role)
        {
            _prevPlayerRole = role;
            if (role != RoleType.Defender)
            {
                DisableAllChildren(_firstRow, true);
                DisableAllChildren(_secondRow, true);
            }
        }
        
        // Get selected player card (if there is no selected card then it will be null)
        Element element = null;
        // Only defenders and attackers look at the drag; with no dragged card the frame ends with
        // NoActionsForSelectedCard still true.
        if (_prevPlayerRole == RoleType.Defender || _prevPlayerRole == RoleType.Attacker)
        {
            element = GetSelectedCard();
            if (element == null)
            {
                return;
            }
        }

        // Set hit zone depending of the role
        if (_prevPlayerRole == RoleType.Defender)
        {
            SetHitZoneForDefender(element);
        }
        else if (_prevPlayerRole == RoleType.Attacker)
        {
            SetHitZoneForAttacker(element);
        }
    }
    
    
    #region Get Data
    
    /// <summary>
    /// Get selected player card.
    /// </summary>
    /// <returns>Selected player card.</returns>
    private Element GetSelectedCard()
    {
        // The dragged card sits in the first view subzone of the playerDrag zone; a missing
        // subzone, a negative index or an index absent from CardsName means nothing is dragged.
        var playerDrag = ZonesData.Instance.GetData("playerDrag");
        if (playerDrag == null || playerDrag.ViewSubzones == null || playerDrag.ViewSubzones.Count == 0)
        {
            return null;
        }
        
        var subzone = playerDrag.ViewSubzones[0];
        if (subzone == null)
        {
            return null;
        }
        
        var cardIndex = subzone.OneCardIndex;
        if (cardIndex < 0)
        {
            return null;
        }
        
        Element card;
        if (!GameTableSystem.Instance.CardsName.TryGetValue(cardIndex, out card))
        {
            return null;
        }
        return card;
    }
    
    #endregion

    #region Hit Zone Setup
    
    /// <summary>
    /// Set hit zone for defender.
    /// </summary>
    /// <param name="selectedCard">Selected player card.</param>
    private void SetHitZoneForDefender(Element selectedCard)
    {
        // Any exception, such as a subzone or ZoneTo name missing from _slotNameToIndex, is logged
        // and ends this frame's update.
        try
        {
            // Clear data
            _firstStates[0] = _firstStates[1] = _firstStates[2] = 0;
            _secondStates[0] = _secondStates[1] = _secondStates[2] = 0;
            
            // Get cached subzone data
            var subzoneData = GameTableSystem.Instance.TableSubzonesCache;

            _isTableZone = false;
            var freeTableSlotsCount = 0;
            
            // Set slot state for each subzone
            foreach (var pair in subzoneData)
            {
                var state = 0;
                // A slot is occupied when either of its two positions holds a card index.
                if (pair.Value[0] >= 0 || pair.Value[1] >=0)
                {
                    state = -1;
                }
                
                var index = _slotNameToIndex[pair.Key];
                var arr = _firstStates;
                
                if (index > 2)
                {
                    index -= 3;
                    arr = _secondStates;
                }
                else
                {
                    // freeTableSlotsCount is raised only for occupied slots in the first row.
                    if (state == -1)
                    {
                        ++freeTableSlotsCount;
                    }
                }

                arr[index] = state;
            }

            // Get all player actions
            var actions = GameTableSystem.Instance.PlayerActions();

            // Check for actions available for player card
            var noAction = true;
            if (actions != null && actions.Count > 0)
            {
                // Check all actions
                foreach (var action in  actions)
                {
                    // Check action
                    if (string.IsNullOrEmpty(action.ZoneTo)) continue;
                    if (action.ElementToMove == null) continue;
                    if (selectedCard.Equals(action.ElementToMove))
                    {
                        noAction = false;
                        
                        // A Table target enables the extra table slot instead of a subzone mark,
                        // while a subzone target overwrites that slot's state with 1.
                        if (action.ZoneTo == "Table")
                        {
                            _isTableZone = true;
                        }
                        else
                        {
                            // Show hit zone for player card
                            var index = _slotNameToIndex[action.ZoneTo];
                            var arr = _firstStates;
                
                            if (index > 2)
                            {
                                index -= 3;
                                arr = _secondStates;
                            }

                            arr[index] = 1;
                        }
                    }
                }
            }
            NoActionsForSelectedCard = noAction;

            if (NoActionsForSelectedCard)
            {
                DisableAllChildren(_firstRow);
                DisableAllChildren(_secondRow);
            }
            else
            {
                // The table slot joins the first row while that row has fewer than three occupied
                // slots. Example: TableSubzone1 and 2 are occupied and the card may go to
                // TableSubzone2 and Table, so the first states are [-1,1,0] and the count is 2.
                // The first row then gets "xoo" with its table shown, and the second row gets "".
                var bl = freeTableSlotsCount < 3;
                Setup(_firstRow, GetNameFromArray(_firstStates, _isTableZone && bl), _isTableZone && bl);
                Setup(_secondRow, GetNameFromArray(_secondStates, _isTableZone && !bl), _isTableZone && !bl);
            
                _firstTable.SetActive(_isTableZone && bl);
                _secondTable.SetActive(_isTableZone && !bl);
            }
        }
        catch (Exception ex)
        {
            RemoteLogger.Instance.LogException(ex, string.Empty);
        }
    }

    /// <summary>
    /// Set hit zone for attacker.
    /// </summary>
    /// <param name="selectedCard">Selected player card.</param>
    private void SetHitZoneForAttacker(Element selectedCard)
    {
        // Get all player actions
        var actions = GameTableSystem.Instance.PlayerActions();

        // Check for actions available for player card
        var noAction = true;
        // Only the flag is computed; the rows stay as they were last set.
        if (actions != null && actions.Count > 0)
        {
            // Check all actions
            foreach (var action in actions)
            {
                // Check action
                if (string.IsNullOrEmpty(action.ZoneTo)) continue;
                if (action.ElementToMove == null) continue;
                if (selectedCard.Equals(action.ElementToMove))
                {
                    noAction = false;
                }
            }
        }
        NoActionsForSelectedCard = noAction;
    }
    
    #endregion

    #region Service ...

    /// <summary>
    /// Switches a row to the state named n. When the table slot is shown, the child at index
    /// n.Length - 1 is deactivated. An unknown name resets the row with its last child shown.
    /// </summary>
    private void Setup(TransformStates tr, string n, bool table)
    {
        var result = tr.GetStateIndexByName(n);
        if (result >= 0)
        {
            SetState(tr, result);
            if (table)
            {
                tr.transform.GetChild(n.Length - 1).gameObject.SetActive(false);
            }
        }
        else
        {
            DisableAllChildren(tr, true);
        }
    }

    /// <summary>
    /// Writes one letter per non-zero slot in order, "x" for occupied and "o" for a target, then a
    /// trailing "o" for the table; zeros are skipped, so [-1,0,1] gives "xo".
    /// </summary>
    private string GetNameFromArray(int[] array, bool table)
    {
        var result = string.Empty;
        for (var i = 0; i < array.Length; i++)
        {
            if (array[i] != 0)
            {
                result += array[i] < 0 ? "x" : "o";
            }
        }
        if (table)
        {
            result += "o";
        }
        return result;
    }
    
    private void SetState(TransformStates tr, int stateIndex) {
        // Skips re-applying a state that is already active.
        if (stateIndex == tr.ActiveState)
            return;

        tr.SetActiveState(stateIndex);
    }
    
    /// <summary>
    /// Returns the local player's first role, or an empty string when the player is missing, has no
    /// roles, or the lookup throws.
    /// </summary>
    private string GetPlayerRole()
    {
        try
        {
            var players = GameTableSystem.Instance.PlayersData;
            foreach (var p in players)
            {
                if (p.Id == PlayerDataStorage.PlayerId && p.Roles != null && p.Roles.Count > 0) {
                    return p.Roles[0];
                }
            }
        }
        catch (Exception ex)
        {
            RemoteLogger.Instance.LogException(ex, string.Empty);
        }
        return string.Empty;
    }
    
    /// <summary>
    /// Sets the row to state 0 and shows or hides its last child according to activeTable.
    /// </summary>
    private void DisableAllChildren(TransformStates parent, bool activeTable = false)
    {
        SetState(parent, 0);
        parent.transform.GetChild(parent.transform.childCount - 1).gameObject.SetActive(activeTable);
    }
    
    #endregion
}
