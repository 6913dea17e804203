/*
 * Moves game elements between zones one at a time, through a first-in first-out queue that a
 * repeating timer drains. Each public *Async entry point packs its arguments and a closure for the
 * matching Inner* method into a MoveCardInfo. It then enqueues that entry, starts the timer and
 * returns the promise of the entry's own Deferred. On each tick, MoveCardTimerCallback dequeues
 * one entry if the _canMoveNextCard gate is open and runs its closure; a continuation object later
 * reopens the gate and settles the Deferred with the move's boolean. The Inner* methods change the
 * zones' element lists, persist both zones through DataAccessLayer.UpdateZoneAsync and report
 * moved elements through _moveCallback, while the reflection overrides and two string-constant
 * classes follow.
 */
using System;
using Array = System.Array;
using System.Linq;
using System.Collections.Generic;
using haxe.lang;
using model;
using logic;
using gameLogic;
using gameLogic.eventArgs;

namespace model{
    /// <summary>
    /// Holds the queue, the gate and the timer that every entry point and every tick share. Its
    /// fields are also read and written by hash in __hx_setField, __hx_getField and __hx_getFields.
    /// A field that is added or renamed must be handled in all three, or dynamic access will fall
    /// through to the base class.
    /// </summary>
    public sealed class MoveElementHandler : HxObject {
        /// <summary>
        /// Creates an instance without any of the setup done by the other constructor. The queue,
        /// timer, data layer and callback all stay null and the gate stays false. No entry point or
        /// tick can do useful work until those fields are assigned, for example through
        /// __hx_setField.
        /// </summary>
        public MoveElementHandler(EmptyObject empty) {
        }
        /// <summary>
        /// Prepares a working handler. The queue starts empty, and the timer is built with the
        /// value 30.0 passed unchanged to logic.Timer. The timer's elapsed callback is bound to
        /// MoveCardTimerCallback, and the gate starts open so the first tick after an enqueue can
        /// take work.
        /// </summary>
        public MoveElementHandler(DataAccessLayer dataAccessLayer, Function moveCallback) {
            unchecked {
            #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            {
                #line 21 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                this._moveCallback = moveCallback;
                #line 22 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                this._dataAccessLayer = dataAccessLayer;
                #line 24 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                this._cardsQueue = new global::logic.Queue<global::model.MoveCardInfo>();
                #line 26 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                this._moveCardTimer = new global::logic.Timer(30.0);
                #line 27 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                // The method name and hash given to this closure match the MoveCardTimerCallback
                // cases in __hx_getField and __hx_invokeField. If the method is renamed, the name,
                // the hash and those cases have to change together.
                this._moveCardTimer.AddElapsedCallback(new global::haxe.lang.Closure(this, "MoveCardTimerCallback", (int) (1836203081)));
                #line 28 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                // The gate must start open: if it started closed, no tick would ever dequeue,
                // because only a tick or a continuation reopens it.
                this._canMoveNextCard = true;
            }
            }
        }
        
        /// <summary>
        /// Performs the same setup as the two-argument constructor, but on an instance that already
        /// exists. The two bodies must be kept in step, because a handler set up through either one
        /// has to behave the same way.
        /// </summary>
        public static void __hx_ctor_model_MoveElementHandler(global::model.MoveElementHandler __hx_this, global::model.DataAccessLayer dataAccessLayer, global::haxe.lang.Function moveCallback) {
            unchecked {
            #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            {
                #line 21 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                __hx_this._moveCallback = moveCallback;
                #line 22 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                __hx_this._dataAccessLayer = dataAccessLayer;
                #line 24 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                __hx_this._cardsQueue = new global::logic.Queue<global::model.MoveCardInfo>();
                #line 26 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                __hx_this._moveCardTimer = new global::logic.Timer(30.0);
                #line 27 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                __hx_this._moveCardTimer.AddElapsedCallback(new global::haxe.lang.Closure(__hx_this, "MoveCardTimerCallback", (int) (1836203081)));
                #line 28 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                __hx_this._canMoveNextCard = true;
            }
            }
        }
        
        
        /// <summary>
        /// Receives CallbackType.ElementMoved and an ElementMovedEventArgs for each element moved.
        /// Each argument is passed as a double slot followed by an object slot, and the value
        /// travels in the object slot, so the zero doubles in the calls carry nothing.
        /// </summary>
        public global::haxe.lang.Function _moveCallback;
        
        /// <summary>
        /// Persists one zone for one game id per UpdateZoneAsync call. Every Inner* move calls it
        /// for both zones it changes and then combines the two booleans.
        /// </summary>
        public global::model.DataAccessLayer _dataAccessLayer;
        
        public global::logic.Deferred<bool> _cardsDealDeferred;
        
        /// <summary>
        /// Pending moves in arrival order. The public entry points append to it and
        /// MoveCardTimerCallback removes one entry per open-gate tick. Subzone moves started during
        /// a recursive move are run directly and never pass through it.
        /// </summary>
        public global::logic.Queue<global::model.MoveCardInfo> _cardsQueue;
        
        /// <summary>
        /// Open while no queued move is in flight. A tick closes it, and either the same tick (when
        /// the queue is empty) or the move's continuation opens it again.
        /// </summary>
        public bool _canMoveNextCard;
        
        /// <summary>
        /// Drives the queue. Each entry point starts it, and it is stopped only when a tick or a
        /// continuation finds the queue empty.
        /// </summary>
        public global::logic.Timer _moveCardTimer;
        
        /// <summary>
        /// Runs on each timer tick and starts at most one queued move. If the gate is closed, a
        /// move is still pending and the tick does nothing. If the gate is open, the tick closes it
        /// first; an empty queue then stops the timer, and otherwise the head entry's closure runs.
        /// Example: with three entries queued and each move taking longer than one tick, every tick
        /// during a pending move is skipped, so the entries run strictly one after another.
        /// </summary>
        public void MoveCardTimerCallback() {
            unchecked {
            #line 33 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"

                #line 34 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                // Captures the handler for the continuation object, because the continuation runs
                // after this method has already returned.
                global::model.MoveElementHandler _gthis = this;
                #line 35 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                if (this._canMoveNextCard) {
                    #line 36 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    // Closing the gate before the queue is examined means any later tick leaves
                    // the queue alone until this entry has settled.
                    this._canMoveNextCard = false;
                    #line 38 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    // An empty queue ends the cycle here. The tick reopens the gate itself,
                    // because no continuation will run to do so, and the next Enqueue starts the
                    // timer again.
                    if (( this._cardsQueue.Count == 0 )) {
                        #line 40 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                        this._moveCardTimer.Stop();
                        #line 41 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                        this._canMoveNextCard = true;
                        #line 42 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                        return;
                    }
                    #line 45 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    // Callback is the Inner* method chosen by the public entry point. It is called
                    // with the entry itself as its only argument. The continuation closes the gate
                    // cycle and resolves the caller's Deferred with what the inner promise carried.
                    global::model.MoveCardInfo moveInfo = this._cardsQueue.Dequeue();
                    #line 46 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    global::logic.Promise<bool> movePromise;
                    try {
                        // The closure returns its promise as a plain object, so it is cast here.
                        // The zero double is the unused numeric slot of the one-argument call.
                        movePromise = ((global::logic.Promise<bool>) (moveInfo.Callback.__hx_invoke1_o(((double) (0) ), moveInfo)) );
                    }
                    catch (global::System.Exception) {
                        // A move that throws settles false and reopens the gate, so later queued
                        // moves still run; the error goes on to the tick's caller.
                        this._canMoveNextCard = true;
                        moveInfo.Deferred.resolve(false);
                        throw;
                    }
                    // The continuation receives the move's settled boolean. Until this promise
                    // settles, the gate stays closed and no other queued entry is started.
                    movePromise.then<bool>(((global::haxe.lang.Function) (new global::model.MoveElementHandler_MoveCardTimerCallback_60__Fun(moveInfo, _gthis)) ));
                }
            }
        }
        
        
        /// <summary>
        /// Queues the move of one element chosen by a position keyword and an index. The element is
        /// picked when the entry runs, not when it is queued, so earlier queued moves that change
        /// zoneFrom shift which element is taken. A null zone is rejected straight away: the call
        /// logs a line, returns a promise already resolved false, and queues nothing.
        /// </summary>
        public global::logic.Promise<bool> MoveElementByIndexAsync(global::model.Zone zoneFrom, global::model.Zone zoneTo, string elementPosition, int elementIndex, string author, string gameId) {
            unchecked {
            #line 57 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            if ((zoneFrom == null)) {
                #line 58 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                global::logic.Logger.WriteLine("Zone to move element from cannot be null.");
                #line 59 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                return global::logic.Promise<object>.resolve<bool>(false);
            }
            #line 63 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            if ((zoneTo == null)) {
                #line 64 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                global::logic.Logger.WriteLine("Zone to move element to cannot be null.");
                #line 65 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                return global::logic.Promise<object>.resolve<bool>(false);
            }
            #line 69 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            // Every argument is copied into the entry, because the move runs on a later tick,
            // after this call has returned.
            global::model.MoveCardInfo moveCardInfo = new global::model.MoveCardInfo();
            #line 71 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            moveCardInfo.ZoneFrom = zoneFrom;
            #line 72 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            moveCardInfo.ZoneTo = zoneTo;
            #line 73 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            moveCardInfo.ElementPosition = elementPosition;
            #line 74 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            moveCardInfo.ElementIndex = elementIndex;
            #line 75 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            moveCardInfo.Author = author;
            #line 76 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            moveCardInfo.GameId = gameId;
            #line 77 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            // Selects InnerMoveElementByIndexAsync as the work for this entry. The tick invokes it
            // with this entry as its only argument.
            moveCardInfo.Callback = new global::haxe.lang.Closure(this, "InnerMoveElementByIndexAsync", (int) (1199660278));
            #line 78 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            // A fresh Deferred for each entry. Its promise is what the caller waits on, and the
            // continuation in MoveCardTimerCallback resolves it once the move settles.
            moveCardInfo.Deferred = new global::logic.Deferred<bool>();
            #line 80 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            // The entry is queued before the timer starts, so the earliest tick already finds it.
            this._cardsQueue.Enqueue(moveCardInfo);
            #line 81 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            this._moveCardTimer.Start();
            #line 82 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            // Returned before the move runs; it settles only after a tick has dequeued and
            // finished this entry.
            return moveCardInfo.Deferred.promise();
            }
        }
        
        
        /// <summary>
        /// Turns ElementPosition and ElementIndex into an actual element of ZoneFrom and stores it
        /// in moveCardInfo.Element. It then performs the same move as a queued MoveElementAsync and
        /// returns that move's promise directly. The position is resolved against the zone as it
        /// stands when the entry runs.
        /// </summary>
        public global::logic.Promise<bool> InnerMoveElementByIndexAsync(global::model.MoveCardInfo moveCardInfo) {
            unchecked {
            #line 88 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            // Replaced by every branch below that does not throw, so the zero start value is never
            // used for a lookup.
            int elementIndex = 0;
            #line 90 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            // "rnd" draws the index from logic.Random with bounds 0 and the zone's current element
            // count. ElementIndex is not used in this case.
            if (global::haxe.lang.Runtime.eq(moveCardInfo.ElementPosition, ((object) (@"rnd") ))) {
                #line 91 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                elementIndex = global::logic.Random.Next(0, moveCardInfo.ZoneFrom.Elements.Count);
            }
            else {
                #line 93 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                if (global::haxe.lang.Runtime.eq(moveCardInfo.ElementPosition, ((object) (@"up") ))) {
                    #line 94 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    // "up" counts from the end of the list. With 5 elements, ElementIndex 0 gives
                    // 5 - 0 - 1 = 4, the last element, and ElementIndex 2 gives 5 - 2 - 1 = 2.
                    elementIndex = ( ( moveCardInfo.ZoneFrom.Elements.Count - moveCardInfo.ElementIndex ) - 1 );
                }
                else {
                    #line 95 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    if (global::haxe.lang.Runtime.eq(moveCardInfo.ElementPosition, ((object) (@"down") ))) {
                        #line 96 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                        // "down" uses ElementIndex as it is, counting from the start: ElementIndex
                        // 0 gives the first element of the list.
                        elementIndex = moveCardInfo.ElementIndex;
                    }
                    else {
                        #line 98 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                        // Any other keyword throws. When this runs from a tick, the catch in
                        // MoveCardTimerCallback resolves the entry false, reopens the gate and
                        // lets the exception carry on to the tick's caller.
                        throw global::haxe.lang.HaxeException.wrap("Unexpected element position parameter.");
                    }
                    
                }
                
            }
            #line 100 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            // The chosen element is written into the entry so that InnerMoveElementAsync, the log
            // line and the ElementMoved event all see the same object.
            moveCardInfo.Element = moveCardInfo.ZoneFrom.Elements.Get(elementIndex);
            #line 102 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            return this.InnerMoveElementAsync(moveCardInfo);
            }
        }
        
        
        /// <summary>
        /// Queues the move of a given element object, with the same null handling and queuing steps
        /// as MoveElementByIndexAsync. The element is not checked here. If it has left zoneFrom by
        /// the time the entry runs, the move resolves false without changing anything.
        /// </summary>
        public global::logic.Promise<bool> MoveElementAsync(global::model.Zone zoneFrom, global::model.Zone zoneTo, global::model.Element element, string author, string gameId) {
            unchecked {
            #line 121 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            if ((zoneFrom == null)) {
                #line 122 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                global::logic.Logger.WriteLine("Zone to move element from cannot be null.");
                #line 123 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                return global::logic.Promise<object>.resolve<bool>(false);
            }
            #line 127 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            if ((zoneTo == null)) {
                #line 128 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                global::logic.Logger.WriteLine("Zone to move element to cannot be null.");
                #line 129 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                return global::logic.Promise<object>.resolve<bool>(false);
            }
            #line 133 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            global::model.MoveCardInfo moveCardInfo = new global::model.MoveCardInfo();
            #line 135 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            moveCardInfo.ZoneFrom = zoneFrom;
            #line 136 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            moveCardInfo.ZoneTo = zoneTo;
            #line 137 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            moveCardInfo.Element = element;
            #line 138 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            moveCardInfo.Author = author;
            #line 139 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            moveCardInfo.GameId = gameId;
            #line 140 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            // Selects InnerMoveElementAsync, so when the entry runs, the element already stored in
            // it is moved.
            moveCardInfo.Callback = new global::haxe.lang.Closure(this, "InnerMoveElementAsync", (int) (2025137447));
            #line 141 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            moveCardInfo.Deferred = new global::logic.Deferred<bool>();
            #line 143 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            this._cardsQueue.Enqueue(moveCardInfo);
            #line 144 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            this._moveCardTimer.Start();
            #line 145 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            return moveCardInfo.Deferred.promise();
            }
        }
        
        
        /// <summary>
        /// Moves one element. It logs both zones, refuses the move if the element is not in
        /// ZoneFrom, and otherwise changes both lists in memory. It then persists both zones at
        /// once and resolves through a continuation, which also fires the ElementMoved callback. It
        /// is reached both from a queued entry and from InnerMoveElementByIndexAsync.
        /// </summary>
        public global::logic.Promise<bool> InnerMoveElementAsync(global::model.MoveCardInfo moveCardInfo) {
            unchecked {
            #line 150 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"

                #line 151 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                global::model.MoveElementHandler _gthis = this;
                #line 153 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                // Text dumps of both zones, one element per line. They are used only in the log
                // entry written below.
                string zoneFromElementsText = "";
                #line 154 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                string zoneToElementsText = "";
                #line 156 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                {
                    #line 156 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    global::logic.ListIterator<global::model.Element> _g_current = moveCardInfo.ZoneFrom.Elements.iterator();
                    #line 156 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    while (_g_current.hasNext()) {
                        #line 156 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                        global::model.Element _g_element = _g_current.next();
                        #line 157 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                        zoneFromElementsText = global::haxe.lang.Runtime.concat(zoneFromElementsText, global::haxe.lang.Runtime.concat(_g_element.ToString(), "\n"));
                    }
                }
                #line 160 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                {
                    #line 160 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    global::logic.ListIterator<global::model.Element> _g1_current = moveCardInfo.ZoneTo.Elements.iterator();
                    #line 160 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    while (_g1_current.hasNext()) {
                        #line 160 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                        global::model.Element _g1_element = _g1_current.next();
                        #line 161 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                        zoneToElementsText = global::haxe.lang.Runtime.concat(zoneToElementsText, global::haxe.lang.Runtime.concat(_g1_element.ToString(), "\n"));
                    }
                }
                #line 163 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                // Writes a line of the form "MoveElement: <element> { ZoneFrom: <name>; Elements:
                // <lines>}; { ZoneTo: <name>; Elements: <lines> }". It is written before the
                // containment check, so rejected moves are logged as well.
                global::logic.Logger.WriteLine(global::haxe.lang.Runtime.concat(global::haxe.lang.Runtime.concat(global::haxe.lang.Runtime.concat(global::haxe.lang.Runtime.concat(global::haxe.lang.Runtime.concat(global::haxe.lang.Runtime.concat(global::haxe.lang.Runtime.concat(global::haxe.lang.Runtime.concat(global::haxe.lang.Runtime.concat(global::haxe.lang.Runtime.concat("MoveElement: ", global::haxe.lang.Runtime.toString(moveCardInfo.Element)), ((string) (" { ZoneFrom: ") )), moveCardInfo.ZoneFrom.Name), ((string) ("; Elements: ") )), zoneFromElementsText), ((string) ("}; { ZoneTo: ") )), moveCardInfo.ZoneTo.Name), ((string) ("; Elements: ") )), zoneToElementsText), ((string) (" }") )));
                #line 166 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                // An element missing from ZoneFrom resolves false. No list is changed, nothing is
                // persisted and no ElementMoved callback fires.
                if ((!(moveCardInfo.ZoneFrom.Elements.Contains(moveCardInfo.Element)))) {
                    #line 167 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    return global::logic.Promise<object>.resolve<bool>(false);
                }
                #line 169 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                // The element is removed and added before persistence starts, so both
                // UpdateZoneAsync calls already see it on its new side.
                moveCardInfo.ZoneFrom.Elements.Remove(moveCardInfo.Element);
                #line 170 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                moveCardInfo.ZoneTo.Elements.Add(moveCardInfo.Element);
                #line 171 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                // Both zone updates start together, and Promise.all passes their booleans as one
                // array to the continuation. The continuation turns that array into the single
                // result of this move.
                return global::logic.Promise<object>.all<bool>(new global::logic.List<global::logic.Promise<bool>>(){this._dataAccessLayer.UpdateZoneAsync(moveCardInfo.ZoneFrom, moveCardInfo.GameId), this._dataAccessLayer.UpdateZoneAsync(moveCardInfo.ZoneTo, moveCardInfo.GameId)}).then<bool>(((global::haxe.lang.Function) (new global::model.MoveElementHandler_InnerMoveElementAsync_196__Fun(moveCardInfo, _gthis)) ));
            }
        }
        
        
        /// <summary>
        /// Queues, as a single entry, the emptying of zoneFrom and of every subzone beneath it into
        /// zoneTo. The entry's promise settles only after the whole tree has been handled, so the
        /// gate stays closed and no other queued move runs in the meantime. Null zones are rejected
        /// at once, as in the single-element entry points.
        /// </summary>
        public global::logic.Promise<bool> MoveAllElementsFromZoneAndSubzonesAsync(global::model.Zone zoneFrom, global::model.Zone zoneTo, string author, string gameId) {
            unchecked {
            #line 255 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            if ((zoneFrom == null)) {
                #line 256 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                global::logic.Logger.WriteLine("Zone to move elements from cannot be null.");
                #line 257 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                return global::logic.Promise<object>.resolve<bool>(false);
            }
            #line 261 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            if ((zoneTo == null)) {
                #line 262 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                global::logic.Logger.WriteLine("Zone to move elements to cannot be null.");
                #line 263 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                return global::logic.Promise<object>.resolve<bool>(false);
            }
            #line 267 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            // Only zones, author and game id are stored; the recursive move reads subzones from
            // ZoneFrom itself when it runs.
            global::model.MoveCardInfo moveCardInfo = new global::model.MoveCardInfo();
            #line 269 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            moveCardInfo.ZoneFrom = zoneFrom;
            #line 270 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            moveCardInfo.ZoneTo = zoneTo;
            #line 271 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            moveCardInfo.Author = author;
            #line 272 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            moveCardInfo.GameId = gameId;
            #line 273 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            // Selects InnerMoveAllElementsFromZoneAndSubzonesAsync, which also handles the
            // subzones recursively.
            moveCardInfo.Callback = new global::haxe.lang.Closure(this, "InnerMoveAllElementsFromZoneAndSubzonesAsync", (int) (1030383909));
            #line 274 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            moveCardInfo.Deferred = new global::logic.Deferred<bool>();
            #line 276 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            this._cardsQueue.Enqueue(moveCardInfo);
            #line 277 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            this._moveCardTimer.Start();
            #line 278 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            return moveCardInfo.Deferred.promise();
            }
        }
        
        
        /// <summary>
        /// Moves the zone's own elements first, then recurses into each direct subzone with a new
        /// MoveCardInfo that reuses ZoneTo, Author and GameId. The recursion calls this method
        /// directly, so subzone moves do not wait for timer ticks. The returned promise belongs to
        /// a local Deferred that the chained continuations resolve once every subzone has finished.
        /// </summary>
        public global::logic.Promise<bool> InnerMoveAllElementsFromZoneAndSubzonesAsync(global::model.MoveCardInfo moveCardInfo) {
            unchecked {
            #line 283 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"

                #line 284 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                global::model.MoveElementHandler _gthis = this;
                #line 286 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                // A local Deferred, separate from the queue entry's own Deferred.
                // MoveCardTimerCallback resolves the entry's Deferred with whatever this one
                // settles to.
                global::logic.Deferred<bool> deferred = new global::logic.Deferred<bool>();
                #line 288 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                // The continuation starts the subzone recursion only after this zone's own
                // elements have been moved and persisted.
                this.InnerMoveAllElementsFromZoneAsync(moveCardInfo).then<bool>(((global::haxe.lang.Function) (new global::model.MoveElementHandler_InnerMoveAllElementsFromZoneAndSubzonesAsync_241__Fun(moveCardInfo, deferred, _gthis)) ));
                #line 314 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                // Returned at once. It settles only after the continuations resolve it, which is
                // true in every path they take.
                return deferred.promise();
            }
        }
        
        
        /// <summary>
        /// Queues the move of every element of zoneFrom into zoneTo, leaving subzones alone. It
        /// runs as a single entry, and its result is derived the same way as for a single-element
        /// move.
        /// </summary>
        public global::logic.Promise<bool> MoveAllElementsFromZoneAsync(global::model.Zone zoneFrom, global::model.Zone zoneTo, string author, string gameId) {
            unchecked {
            #line 337 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            global::model.MoveCardInfo moveCardInfo = new global::model.MoveCardInfo();
            #line 339 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            moveCardInfo.ZoneFrom = zoneFrom;
            #line 340 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            moveCardInfo.ZoneTo = zoneTo;
            #line 341 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            moveCardInfo.Author = author;
            #line 342 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            moveCardInfo.GameId = gameId;
            #line 343 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            // Selects InnerMoveAllElementsFromZoneAsync, the same method that the subzone
            // recursion uses for each zone's own elements.
            moveCardInfo.Callback = new global::haxe.lang.Closure(this, "InnerMoveAllElementsFromZoneAsync", (int) (712587221));
            #line 344 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            moveCardInfo.Deferred = new global::logic.Deferred<bool>();
            #line 346 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            this._cardsQueue.Enqueue(moveCardInfo);
            #line 347 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            this._moveCardTimer.Start();
            #line 349 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            return moveCardInfo.Deferred.promise();
            }
        }
        
        
        /// <summary>
        /// Appends every element of ZoneFrom to ZoneTo in list order and fires one ElementMoved
        /// callback per element. It then clears ZoneFrom and persists both zones. With an empty
        /// ZoneFrom no callback fires, but both zones are still persisted.
        /// </summary>
        public global::logic.Promise<bool> InnerMoveAllElementsFromZoneAsync(global::model.MoveCardInfo moveCardInfo) {
            unchecked {
            #line 354 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            {
                #line 354 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                global::logic.ListIterator<global::model.Element> element_g_current = moveCardInfo.ZoneFrom.Elements.iterator();
                #line 354 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                while (element_g_current.hasNext()) {
                    #line 354 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    global::model.Element element_g_element = element_g_current.next();
                    #line 355 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    // ZoneTo grows one element at a time while ZoneFrom is walked. ZoneFrom itself
                    // stays unchanged until the loop ends.
                    moveCardInfo.ZoneTo.Elements.Add(element_g_element);
                    #line 356 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    // Each callback fires before persistence has started, so listeners learn of a
                    // move before UpdateZoneAsync has finished.
                    this._moveCallback.__hx_invoke2_o(((double) (0) ), global::model.CallbackType.ElementMoved, ((double) (0) ), new global::gameLogic.eventArgs.ElementMovedEventArgs(moveCardInfo.ZoneFrom.Name, moveCardInfo.ZoneTo.Name, element_g_element, moveCardInfo.Author));
                }
            }
            #line 358 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            // Clearing once after the loop, rather than removing inside it, keeps the list being
            // walked unchanged during the walk.
            moveCardInfo.ZoneFrom.Elements.Clear();
            #line 360 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            // The continuation captures nothing, so one shared instance is cached in its static
            // __hx_current and reused on every call.
            return global::logic.Promise<object>.all<bool>(new global::logic.List<global::logic.Promise<bool>>(){this._dataAccessLayer.UpdateZoneAsync(moveCardInfo.ZoneFrom, moveCardInfo.GameId), this._dataAccessLayer.UpdateZoneAsync(moveCardInfo.ZoneTo, moveCardInfo.GameId)}).then<bool>(((global::haxe.lang.Function) (( (( global::model.MoveElementHandler_InnerMoveAllElementsFromZoneAsync_326__Fun.__hx_current != null )) ? (global::model.MoveElementHandler_InnerMoveAllElementsFromZoneAsync_326__Fun.__hx_current) : (global::model.MoveElementHandler_InnerMoveAllElementsFromZoneAsync_326__Fun.__hx_current = ((global::model.MoveElementHandler_InnerMoveAllElementsFromZoneAsync_326__Fun) (new global::model.MoveElementHandler_InnerMoveAllElementsFromZoneAsync_326__Fun()) )) )) ));
            }
        }
        
        
        /// <summary>
        /// Sets a field chosen by hash for dynamic access. Each case casts the value to the field's
        /// type, with the gate going through Runtime.toBool, and returns the value it was given.
        /// Hashes not listed here, including all method hashes, are passed on to the base class.
        /// </summary>
        public override object __hx_setField(string @field, int hash, object value, bool handleProperties) {
            unchecked {
            #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            switch (hash) {
                case 1008501445:
                {
                    #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    this._moveCardTimer = ((global::logic.Timer) (value) );
                    #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    return value;
                }
                
                
                case 241121093:
                {
                    #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    // Runtime.toBool converts the dynamic value, because a direct cast to bool
                    // would fail on a value that is not boxed as a bool.
                    this._canMoveNextCard = ((bool) (global::haxe.lang.Runtime.toBool(value)) );
                    #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    return value;
                }
                
                
                case 1070244621:
                {
                    #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    this._cardsQueue = ((global::logic.Queue<global::model.MoveCardInfo>) (value) );
                    #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    return value;
                }
                
                
                case 661743599:
                {
                    #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    this._cardsDealDeferred = ((global::logic.Deferred<bool>) (value) );
                    #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    return value;
                }
                
                
                case 1262266884:
                {
                    #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    this._dataAccessLayer = ((global::model.DataAccessLayer) (value) );
                    #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    return value;
                }
                
                
                case 1974125781:
                {
                    #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    this._moveCallback = ((global::haxe.lang.Function) (value) );
                    #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    return value;
                }
                
                
                default:
                {
                    #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    // Unknown hashes are left for HxObject to handle, so this class only answers
                    // for its own six fields.
                    return base.__hx_setField(@field, hash, value, handleProperties);
                }
                
            }
            }
        }
        
        
        /// <summary>
        /// Returns a field's value by hash. For a method hash, it returns a new Closure bound to
        /// this instance with that method's name and hash, so each method lookup allocates a fresh
        /// closure. The method hashes used here are the same ones the entry points and the
        /// constructor store in their closures.
        /// </summary>
        public override object __hx_getField(string @field, int hash, bool throwErrors, bool isCheck, bool handleProperties) {
            unchecked {
            #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            switch (hash) {
                case 712587221:
                {
                    #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    return new global::haxe.lang.Closure(this, "InnerMoveAllElementsFromZoneAsync", (int) (712587221));
                }
                
                
                case 43086175:
                {
                    #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    return new global::haxe.lang.Closure(this, "MoveAllElementsFromZoneAsync", (int) (43086175));
                }
                
                
                case 1030383909:
                {
                    #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    return new global::haxe.lang.Closure(this, "InnerMoveAllElementsFromZoneAndSubzonesAsync", (int) (1030383909));
                }
                
                
                case 1022093275:
                {
                    #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    return new global::haxe.lang.Closure(this, "MoveAllElementsFromZoneAndSubzonesAsync", (int) (1022093275));
                }
                
                
                case 2025137447:
                {
                    #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    return new global::haxe.lang.Closure(this, "InnerMoveElementAsync", (int) (2025137447));
                }
                
                
                case 301381553:
                {
                    #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    return new global::haxe.lang.Closure(this, "MoveElementAsync", (int) (301381553));
                }
                
                
                case 1199660278:
                {
                    #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    return new global::haxe.lang.Closure(this, "InnerMoveElementByIndexAsync", (int) (1199660278));
                }
                
                
                case 1655148460:
                {
                    #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    return new global::haxe.lang.Closure(this, "MoveElementByIndexAsync", (int) (1655148460));
                }
                
                
                case 1836203081:
                {
                    #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    return new global::haxe.lang.Closure(this, "MoveCardTimerCallback", (int) (1836203081));
                }
                
                
                case 1008501445:
                {
                    #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    return this._moveCardTimer;
                }
                
                
                case 241121093:
                {
                    #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    return this._canMoveNextCard;
                }
                
                
                case 1070244621:
                {
                    #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    return this._cardsQueue;
                }
                
                
                case 661743599:
                {
                    #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    return this._cardsDealDeferred;
                }
                
                
                case 1262266884:
                {
                    #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    return this._dataAccessLayer;
                }
                
                
                case 1974125781:
                {
                    #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    return this._moveCallback;
                }
                
                
                default:
                {
                    #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    // Anything not declared in this class is resolved by the base class.
                    return base.__hx_getField(@field, hash, throwErrors, isCheck, handleProperties);
                }
                
            }
            }
        }
        
        
        /// <summary>
        /// Calls a method by hash, taking arguments from dynargs in declaration order. It casts
        /// zones, elements and entries, and converts the strings and the index through
        /// Runtime.toString and Runtime.toInt. Promise-returning methods have their results
        /// returned as they are.
        /// </summary>
        public override object __hx_invokeField(string @field, int hash, global::haxe.root.Array dynargs) {
            unchecked {
            #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            switch (hash) {
                case 712587221:
                {
                    #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    // The Inner* methods take the queued entry as their single argument, at
                    // position 0.
                    return ((global::logic.Promise<bool>) (this.InnerMoveAllElementsFromZoneAsync(((global::model.MoveCardInfo) (dynargs[0]) ))) );
                }
                
                
                case 43086175:
                {
                    #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    return ((global::logic.Promise<bool>) (this.MoveAllElementsFromZoneAsync(((global::model.Zone) (dynargs[0]) ), ((global::model.Zone) (dynargs[1]) ), global::haxe.lang.Runtime.toString(dynargs[2]), global::haxe.lang.Runtime.toString(dynargs[3]))) );
                }
                
                
                case 1030383909:
                {
                    #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    return ((global::logic.Promise<bool>) (this.InnerMoveAllElementsFromZoneAndSubzonesAsync(((global::model.MoveCardInfo) (dynargs[0]) ))) );
                }
                
                
                case 1022093275:
                {
                    #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    return ((global::logic.Promise<bool>) (this.MoveAllElementsFromZoneAndSubzonesAsync(((global::model.Zone) (dynargs[0]) ), ((global::model.Zone) (dynargs[1]) ), global::haxe.lang.Runtime.toString(dynargs[2]), global::haxe.lang.Runtime.toString(dynargs[3]))) );
                }
                
                
                case 2025137447:
                {
                    #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    return ((global::logic.Promise<bool>) (this.InnerMoveElementAsync(((global::model.MoveCardInfo) (dynargs[0]) ))) );
                }
                
                
                case 301381553:
                {
                    #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    return ((global::logic.Promise<bool>) (this.MoveElementAsync(((global::model.Zone) (dynargs[0]) ), ((global::model.Zone) (dynargs[1]) ), ((global::model.Element) (dynargs[2]) ), global::haxe.lang.Runtime.toString(dynargs[3]), global::haxe.lang.Runtime.toString(dynargs[4]))) );
                }
                
                
                case 1199660278:
                {
                    #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    return ((global::logic.Promise<bool>) (this.InnerMoveElementByIndexAsync(((global::model.MoveCardInfo) (dynargs[0]) ))) );
                }
                
                
                case 1655148460:
                {
                    #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    // Six arguments, with the index fourth, matching MoveElementByIndexAsync's
                    // parameter order. Reordering that method's parameters requires changing these
                    // positions.
                    return ((global::logic.Promise<bool>) (this.MoveElementByIndexAsync(((global::model.Zone) (dynargs[0]) ), ((global::model.Zone) (dynargs[1]) ), global::haxe.lang.Runtime.toString(dynargs[2]), global::haxe.lang.Runtime.toInt(dynargs[3]), global::haxe.lang.Runtime.toString(dynargs[4]), global::haxe.lang.Runtime.toString(dynargs[5]))) );
                }
                
                
                case 1836203081:
                {
                    #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    // MoveCardTimerCallback returns nothing, so its case breaks out of the switch
                    // and the method ends by returning null.
                    this.MoveCardTimerCallback();
                    break;
                }
                
                
                default:
                {
                    #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    return base.__hx_invokeField(@field, hash, dynargs);
                }
                
            }
            #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            return null;
            }
        }
        
        
        /// <summary>
        /// Adds the names of the six instance fields ahead of those the base class appends, so
        /// dynamic field listing includes them.
        /// </summary>
        public override void __hx_getFields(global::haxe.root.Array<object> baseArr) {
            unchecked {
            #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            baseArr.push("_moveCardTimer");
            #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            baseArr.push("_canMoveNextCard");
            #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            baseArr.push("_cardsQueue");
            #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            baseArr.push("_cardsDealDeferred");
            #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            baseArr.push("_dataAccessLayer");
            #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            baseArr.push("_moveCallback");
            #line 20 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            base.__hx_getFields(baseArr);
            }
        }
    }
}



#line 1 "model/Function_0.hx"
namespace model {
    /// <summary>
    /// Continuation of a queued move. Once the move's promise settles, it stops the timer if
    /// nothing else is queued, reopens the gate and resolves the caller's Deferred with the
    /// settled value.
    /// </summary>
    public class MoveElementHandler_MoveCardTimerCallback_60__Fun : global::haxe.lang.Function {
        
        /// <summary>
        /// Captures the entry whose Deferred it settles and the handler whose gate and timer it
        /// updates.
        /// </summary>
        public MoveElementHandler_MoveCardTimerCallback_60__Fun(global::model.MoveCardInfo moveInfo, global::model.MoveElementHandler _gthis) : base(1, 0) {
            #line 48 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            this.moveInfo = moveInfo;
            #line 48 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            this._gthis = _gthis;
        }
        
        
        public global::model.MoveCardInfo moveInfo;
        
        public global::model.MoveElementHandler _gthis;
        
        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
            unchecked {
            #line 49 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            var _gthis = ((global::model.MoveElementHandler) (this._gthis) );
            #line 48 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            // A settled value comes either in the object slot or, when that slot is
            // Runtime.undefined, in the double slot. Either way Runtime.toBool turns it into a
            // bool.
            bool __temp_canMove1_resolve_bool = ((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? global::haxe.lang.Runtime.toBool(((object) (__fn_float1) )) : global::haxe.lang.Runtime.toBool(__fn_dyn1));
            {
                #line 50 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                // The queue is checked when the move settles. Entries queued while this move ran
                // keep the timer going so the next tick takes them; only an empty queue stops it.
                if (( _gthis._cardsQueue.Count == 0 )) {
                    #line 51 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    _gthis._moveCardTimer.Stop();
                }
                #line 53 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                // Reopened whether the move succeeded or not, so a false result never blocks later
                // entries.
                _gthis._canMoveNextCard = true;
                #line 55 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                // The caller's promise resolves with what the inner move resolved.
                this.moveInfo.Deferred.resolve(__temp_canMove1_resolve_bool);
                #line 56 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                // The true returned here only becomes the value of the promise created by then,
                // which MoveCardTimerCallback does not keep.
                return true;
            }
            }
        }
    }
}



#line 1 "model/Function_1.hx"
namespace model {
    /// <summary>
    /// Continuation of InnerMoveElementAsync after both zone updates. It fires the ElementMoved
    /// callback, then reduces the array of two update results to one boolean, which becomes the
    /// move's result.
    /// </summary>
    public class MoveElementHandler_InnerMoveElementAsync_196__Fun : global::haxe.lang.Function {
        
        /// <summary>
        /// Keeps the entry for the event details and the handler for its _moveCallback.
        /// </summary>
        public MoveElementHandler_InnerMoveElementAsync_196__Fun(global::model.MoveCardInfo moveCardInfo, global::model.MoveElementHandler _gthis) : base(1, 0) {
            #line 171 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            this.moveCardInfo = moveCardInfo;
            #line 171 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            this._gthis = _gthis;
        }
        
        
        public global::model.MoveCardInfo moveCardInfo;
        
        public global::model.MoveElementHandler _gthis;
        
        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
            unchecked {
            #line 172 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            var _gthis = ((global::model.MoveElementHandler) (this._gthis) );
            #line 171 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            // The results array arrives in the object slot or, when that is undefined, in the
            // double slot. It is cast to an array of bools either way.
            global::haxe.root.Array<bool> __temp_results1_resolve_bool = ((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? ((global::haxe.root.Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) ((object) (__fn_float1) )))) ) : ((global::haxe.root.Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) (__fn_dyn1))))));
            {
                #line 172 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                // pop takes the last entry first. moveElementResult therefore holds the array's
                // last value and moveFromZoneResult the value before it.
                global::haxe.lang.Null<bool> moveElementResult = __temp_results1_resolve_bool.pop();
                #line 174 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                global::haxe.lang.Null<bool> moveFromZoneResult = __temp_results1_resolve_bool.pop();
                #line 176 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                // Fires for every move that reached persistence, whatever the update results were,
                // and before the result is decided.
                _gthis._moveCallback.__hx_invoke2_o(((double) (0) ), global::model.CallbackType.ElementMoved, ((double) (0) ), new global::gameLogic.eventArgs.ElementMovedEventArgs(moveCardInfo.ZoneFrom.Name, moveCardInfo.ZoneTo.Name, moveCardInfo.Element, moveCardInfo.Author));
                #line 185 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                // The result is the last value when the value before it is true, and false
                // otherwise. Example: [true, false] gives false, [false, true] gives false, and
                // [true, true] gives true.
                if (moveFromZoneResult.value) {
                    #line 185 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    // toDynamic turns the nullable bool into an object for this dynamic return.
                    return moveElementResult.toDynamic();
                }
                #line 187 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                return false;
            }
            }
        }
    }
}



#line 1 "model/Function_2.hx"
namespace model {
    /// <summary>
    /// Per-subzone continuation. It counts finished subzones in a counter shared by all siblings
    /// and resolves the parent's Deferred true when the count reaches the number of subzones.
    /// </summary>
    public class MoveElementHandler_InnerMoveAllElementsFromZoneAndSubzonesAsync_257__Fun : global::haxe.lang.Function {
        
        /// <summary>
        /// promisesCount and the counter array are the same values for every sibling created in one
        /// pass of the recursion loop.
        /// </summary>
        public MoveElementHandler_InnerMoveAllElementsFromZoneAndSubzonesAsync_257__Fun(int promisesCount, global::logic.Deferred<bool> deferred, int[] completedPromisesCount) : base(1, 0) {
            #line 269 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            this.promisesCount = promisesCount;
            #line 269 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            this.deferred = deferred;
            #line 269 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            this.completedPromisesCount = completedPromisesCount;
        }
        
        
        public int promisesCount;
        
        public global::logic.Deferred<bool> deferred;
        
        /// <summary>
        /// A one-element array, so every sibling continuation increments the same counter rather
        /// than a copy of it.
        /// </summary>
        public int[] completedPromisesCount;
        
        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
            unchecked {
            #line 270 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            bool __temp_value1_resolve_bool = ((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? global::haxe.lang.Runtime.toBool(((object) (__fn_float1) )) : global::haxe.lang.Runtime.toBool(__fn_dyn1));
            {
                #line 270 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                // Post-increment: result holds the count from before this completion, hence the
                // result + 1 below. With three subzones, completions see 0, 1 and 2, and the third
                // meets 2 + 1 >= 3.
                int result = this.completedPromisesCount[0]++;
                #line 271 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                // isResolved prevents a second resolve, because the continuation attached after
                // Promise.all resolves the same Deferred.
                if (((( ( result + 1 ) >= this.promisesCount )) && ((!(this.deferred.isResolved()))))) {
                    #line 272 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    this.deferred.resolve(true);
                }
                #line 274 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                // Passes the subzone's own boolean on, so the promise stored in results carries
                // it.
                return __temp_value1_resolve_bool;
            }
            }
        }
    }
}



#line 1 "model/Function_3.hx"
namespace model {
    /// <summary>
    /// Runs once every subzone promise collected in results has settled. It resolves the parent
    /// Deferred true unless the counting continuation already did, and does not look at the results
    /// array.
    /// </summary>
    public class MoveElementHandler_InnerMoveAllElementsFromZoneAndSubzonesAsync_277__Fun : global::haxe.lang.Function {
        
        public MoveElementHandler_InnerMoveAllElementsFromZoneAndSubzonesAsync_277__Fun(global::logic.Deferred<bool> deferred) : base(1, 0) {
            #line 276 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            this.deferred = deferred;
        }
        
        
        public global::logic.Deferred<bool> deferred;
        
        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
            unchecked {
            #line 277 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            global::haxe.root.Array<bool> __temp_results1 = ((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? ((global::haxe.root.Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) ((object) (__fn_float1) )))) ) : ((global::haxe.root.Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) (__fn_dyn1))))));
            {
                #line 278 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                // Usually already resolved by the counter, whose continuations settle before
                // Promise.all can see every promise settled; the guard keeps a second resolve from
                // happening.
                if ((!(this.deferred.isResolved()))) {
                    #line 279 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    this.deferred.resolve(true);
                }
                #line 281 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                return true;
            }
            }
        }
    }
}



#line 1 "model/Function_4.hx"
namespace model {
    /// <summary>
    /// Runs after the zone's own elements have moved and starts the recursive moves of its direct
    /// subzones. It then arranges for the parent Deferred to resolve true once they all finish. The
    /// outcome is true in every path through here, whatever the zone's own move returned.
    /// </summary>
    public class MoveElementHandler_InnerMoveAllElementsFromZoneAndSubzonesAsync_241__Fun : global::haxe.lang.Function {
        
        public MoveElementHandler_InnerMoveAllElementsFromZoneAndSubzonesAsync_241__Fun(global::model.MoveCardInfo moveCardInfo, global::logic.Deferred<bool> deferred, global::model.MoveElementHandler _gthis) : base(1, 0) {
            #line 288 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            this.moveCardInfo = moveCardInfo;
            #line 288 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            this.deferred = deferred;
            #line 288 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            this._gthis = _gthis;
        }
        
        
        public global::model.MoveCardInfo moveCardInfo;
        
        public global::logic.Deferred<bool> deferred;
        
        public global::model.MoveElementHandler _gthis;
        
        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
            unchecked {
            #line 290 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            var _gthis = ((global::model.MoveElementHandler) (this._gthis) );
            #line 289 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            // The zone's own boolean is converted from the two slots like the other continuations,
            // but no branch below depends on it.
            bool __temp_result1_resolve_bool = ((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? global::haxe.lang.Runtime.toBool(((object) (__fn_float1) )) : global::haxe.lang.Runtime.toBool(__fn_dyn1));
            {
                #line 288 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                // Collects the promises made by then on each subzone move, so Promise.all can wait
                // for all of them.
                global::logic.List<global::logic.Promise<bool>> results = new global::logic.List<global::logic.Promise<bool>>();
                #line 289 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                int[] completedPromisesCount = new int[]{0};
                #line 290 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                // Read once before the loop. It equals the number of promises added to results and
                // is the target the counting continuation compares against.
                int promisesCount = moveCardInfo.ZoneFrom.Subzones.Count;
                #line 292 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                {
                    #line 292 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    global::logic.ListIterator<global::model.Zone> _g_current = moveCardInfo.ZoneFrom.Subzones.iterator();
                    #line 292 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    while (_g_current.hasNext()) {
                        #line 292 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                        global::model.Zone _g_zone = _g_current.next();
                        #line 293 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                        // A new entry per subzone, with no Callback or Deferred, because it goes
                        // straight to the recursive call and is never queued.
                        global::model.MoveCardInfo moveInfo = new global::model.MoveCardInfo();
                        #line 294 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                        moveInfo.ZoneFrom = _g_zone;
                        #line 295 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                        moveInfo.ZoneTo = moveCardInfo.ZoneTo;
                        #line 296 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                        moveInfo.Author = moveCardInfo.Author;
                        #line 297 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                        moveInfo.GameId = moveCardInfo.GameId;
                        #line 298 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                        {
                            #line 298 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                            // Direct recursion: the subzone first has its own elements moved, then
                            // its own subzones. Siblings are started one after another without
                            // waiting for each other.
                            global::logic.Promise<bool> this1 = _gthis.InnerMoveAllElementsFromZoneAndSubzonesAsync(moveInfo);
                            #line 298 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                            results.Add(this1.then<bool>(((global::haxe.lang.Function) (new global::model.MoveElementHandler_InnerMoveAllElementsFromZoneAndSubzonesAsync_257__Fun(promisesCount, this.deferred, completedPromisesCount)) )));
                        }
                    }
                }
                #line 305 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                // A zone without subzones resolves straight away, since no counting or Promise.all
                // continuation exists to do it.
                if (( results.Count == 0 )) {
                    #line 306 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    this.deferred.resolve(true);
                }
                else {
                    #line 308 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    {
                        #line 308 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                        global::logic.Promise<global::haxe.root.Array<bool>> this1 = global::logic.Promise<object>.all<bool>(results);
                        #line 308 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                        // Covers completion once every subzone promise has settled, in addition to
                        // the per-subzone counter.
                        this1.then<bool>(((global::haxe.lang.Function) (new global::model.MoveElementHandler_InnerMoveAllElementsFromZoneAndSubzonesAsync_277__Fun(this.deferred)) ));
                    }
                }
                #line 311 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                // The returned value only settles the promise created by then, which
                // InnerMoveAllElementsFromZoneAndSubzonesAsync does not keep.
                return true;
            }
            }
        }
    }
}



#line 1 "model/Function_5.hx"
namespace model {
    /// <summary>
    /// Continuation of InnerMoveAllElementsFromZoneAsync. It reduces the two update results the
    /// same way as the single-element continuation: the last value when the value before it is
    /// true, otherwise false.
    /// </summary>
    public class MoveElementHandler_InnerMoveAllElementsFromZoneAsync_326__Fun : global::haxe.lang.Function {
        
        public MoveElementHandler_InnerMoveAllElementsFromZoneAsync_326__Fun() : base(1, 0) {
        }
        
        
        /// <summary>
        /// A single shared instance, created the first time InnerMoveAllElementsFromZoneAsync needs
        /// it. This is possible because the continuation holds no per-call state.
        /// </summary>
        public static global::model.MoveElementHandler_InnerMoveAllElementsFromZoneAsync_326__Fun __hx_current;
        
        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
            unchecked {
            #line 360 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
            global::haxe.root.Array<bool> __temp_results1_resolve_bool = ((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? ((global::haxe.root.Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) ((object) (__fn_float1) )))) ) : ((global::haxe.root.Array<bool>) (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) (__fn_dyn1))))));
            {
                #line 360 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                // The first pop yields the array's last value, and the second pop yields the value
                // before it.
                global::haxe.lang.Null<bool> moveResult = __temp_results1_resolve_bool.pop();
                #line 362 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                global::haxe.lang.Null<bool> moveFromResult = __temp_results1_resolve_bool.pop();
                #line 364 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                if (moveFromResult.value) {
                    #line 364 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                    return moveResult.toDynamic();
                }
                #line 366 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/MoveElementHandler.hx"
                return false;
            }
            }
        }
    }
}



#line 1 "model/RoleType.hx"
namespace model {
    /// <summary>
    /// Holds five role names as static string constants, each equal to its own field name. The
    /// class carries no state, and both constructors only create the object.
    /// </summary>
    public class RoleType : global::haxe.lang.HxObject {
        
        public RoleType(global::haxe.lang.EmptyObject empty) {
        }
        
        public RoleType() {
            unchecked {
            #line 2 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/RoleType.hx"
            global::model.RoleType.__hx_ctor_model_RoleType(this);
            }
        }
        
        
        /// <summary>
        /// Does nothing, because the class has no instance fields to set up.
        /// </summary>
        public static void __hx_ctor_model_RoleType(global::model.RoleType __hx_this) {
        }
        
        
        public static readonly string Attacker = ((string) ("Attacker") );
        
        public static readonly string Defender = ((string) ("Defender") );
        
        public static readonly string ThrowUp = ((string) ("ThrowUp") );
        
        public static readonly string Pending = ((string) ("Pending") );
        
        public static readonly string Spectator = ((string) ("Spectator") );
    }
}



#line 1 "model/StateType.hx"
namespace model {
    /// <summary>
    /// Holds six player-state names as static string constants, each equal to its own field name,
    /// following the same pattern as RoleType.
    /// </summary>
    public class StateType : global::haxe.lang.HxObject {
        
        public StateType(global::haxe.lang.EmptyObject empty) {
        }
        
        public StateType() {
            unchecked {
            #line 2 "D:/Unity Projects/JALRIVIADurakIncorrect/JALRIVIADurak/GameLogic/model/StateType.hx"
            global::model.StateType.__hx_ctor_model_StateType(this);
            }
        }
        
        
        /// <summary>
        /// Empty for the same reason: the class keeps no instance state.
        /// </summary>
        public static void __hx_ctor_model_StateType(global::model.StateType __hx_this) {
        }
        
        
        public static readonly string InGame = ((string) ("InGame") );
        
        public static readonly string Pass = ((string) ("Pass") );
        
        public static readonly string TakeAll = ((string) ("TakeAll") );
        
        public static readonly string Ended = ((string) ("Ended") );
        
        public static readonly string Disconnected = ((string) ("Disconnected") );
        
        public static readonly string Leave = ((string) ("Leave") );
    }
}
