/*
 * Asset storing one animation at several levels of detail as parallel arrays: entry i of each
 * per-LOD array belongs to LOD i. LodDistances holds the thresholds, kept ascending by the editing
 * methods. AddLod, RemoveLodAt and SetNewLodValue rebuild all the arrays together so their indexes
 * stay aligned. At run time GetLodIndexByDistance picks a LOD. That LOD's Bezier gives the
 * position and its Vector3Curves give Euler rotation, optionally blended from a start rotation
 * into the curve and out to an end rotation.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "ProgramAnimation", menuName = "Program Animation", order = 1)]
public class ProgramAnimation : ScriptableObject {
    public const float AnyDistanceValue = 9000f; //Аварийное растояние

    #region Контролируемые параметры

    /// <summary>
    /// Threshold given to the first LOD when none exist yet.
    /// </summary>
    private const float LoadValueDefault = 10000;

    #endregion

    #region Дополнительные параметры

    public float AnimationDelay = 0; //На сколько задерживается анимация по мс
    public string OnStartSound; //Звук, который исполняется при объявлении начатия анимации
    public string OnEndSound; // Звук, который исполняется при объявлении окончания анимации

    #endregion

    #region Компонентные

    /// <summary>
    /// Thresholds in ascending order. The arrays below need one entry per threshold at matching
    /// indexes, and the LOD methods change them together to keep that so.
    /// </summary>
    public float[] LodDistances = new float[0];
    public bool[] IsSpeedController = new bool[0]; //Указывает, контролируемое время
    public AnimationCurve[] SpeedCurve = new AnimationCurve[0]; //Если контроллер не указан - либо время анимации не подходит
    public float[] TimeController = new float[0]; //Параметры временного контроля - при введении внешних контроллеров
    public Bezier[] MovedSplines = new Bezier[0];
    public Vector3Curves[] RotationCurves = new Vector3Curves[0];
    public Vector3Curves[] ScaledCurves = new Vector3Curves[0];
    public bool[] UseRotation = new bool[0];
    public bool[] DynamicRotationExtreme = new bool[0];
    public float[] DynamicRotationExtremeFirst = new float[0];
    public float[] DynamicRotationExtremeLast = new float[0];
    public bool[] UseScale = new bool[0];
    public AutoAnimationType[] AutoRotation = new AutoAnimationType[0];

    #endregion

    #region Расширения параметров

    /// <summary>
    /// Returns the first LOD whose threshold reaches the distance; past all thresholds, or with
    /// none, it returns 0. Example: thresholds 5, 10, 20 give 1 for 7, 2 for 20 and 0 for 25.
    /// </summary>
    public int GetLodIndexByDistance(float distance) {
        for (var i = 0; i < LodDistances.Length; i++) {
            if (LodDistances[i] >= distance) return i;
        }

        return 0;
    }

    /// <summary>
    /// Adds a LOD in front with half the current nearest threshold (40 gives 20, none gives 10000),
    /// so the order stays ascending. The defaults are a constant speed curve of 1, zero rotation
    /// curves with dynamic extremes of 0, and unit scale curves.
    /// </summary>
    public void AddLod() {
        var lodDistances = new List<float>(LodDistances);
        var isSpeedController = new List<bool>(IsSpeedController);
        var speedCurve = new List<AnimationCurve>(SpeedCurve);
        var timeController = new List<float>(TimeController);
        var movedSplines = new List<Bezier>(MovedSplines);
        var rotationCurves = new List<Vector3Curves>(RotationCurves);
        var scaledCurves = new List<Vector3Curves>(ScaledCurves);
        var isRotationCurves = new List<bool>(UseRotation);
        var dynamicRotationExtreme = new List<bool>(DynamicRotationExtreme);
        var dynamicRotationExtremeFirst = new List<float>(DynamicRotationExtremeFirst);
        var dynamicRotationExtremeLast = new List<float>(DynamicRotationExtremeLast);
        var isScalingCurves = new List<bool>(UseScale);
        var autoRotation = new List<AutoAnimationType>(AutoRotation);

        var distance = LoadValueDefault;
        if (lodDistances.Count != 0) {
            distance = lodDistances[0] / 2f;
        }

        lodDistances.Insert(0, distance);
        isSpeedController.Insert(0, false);
        speedCurve.Insert(0, AnimationCurve.Constant(0f, 1f, 1f));
        timeController.Insert(0, 1);
        // The new LOD gets an empty spline, which stays at the origin until its points are set.
        movedSplines.Insert(0, new Bezier());
        rotationCurves.Insert(0, new Vector3Curves(0, 1, 0));
        scaledCurves.Insert(0, new Vector3Curves(0, 1, 1));
        isRotationCurves.Insert(0, true);
        dynamicRotationExtreme.Insert(0, true);
        dynamicRotationExtremeFirst.Insert(0, 0f);
        dynamicRotationExtremeLast.Insert(0, 0f);
        isScalingCurves.Insert(0, false);
        autoRotation.Insert(0, AutoAnimationType.None);

        AutoRotation = autoRotation.ToArray();
        LodDistances = lodDistances.ToArray();
        IsSpeedController = isSpeedController.ToArray();
        SpeedCurve = speedCurve.ToArray();
        TimeController = timeController.ToArray();
        MovedSplines = movedSplines.ToArray();
        RotationCurves = rotationCurves.ToArray();
        ScaledCurves = scaledCurves.ToArray();
        UseRotation = isRotationCurves.ToArray();
        DynamicRotationExtreme = dynamicRotationExtreme.ToArray();
        DynamicRotationExtremeFirst = dynamicRotationExtremeFirst.ToArray();
        DynamicRotationExtremeLast = dynamicRotationExtremeLast.ToArray();
        UseScale = isScalingCurves.ToArray();
    }

    /// <summary>
    /// Indexes outside LodDistances are ignored. The two extreme-time arrays may be shorter and are
    /// guarded; the others must reach the index, or List.RemoveAt throws.
    /// </summary>
    public void RemoveLodAt(int index) {
        if (index < 0 || index >= LodDistances.Length) return;
        var lodDistances = new List<float>(LodDistances);
        var isSpeedController = new List<bool>(IsSpeedController);
        var speedCurve = new List<AnimationCurve>(SpeedCurve);
        var timeController = new List<float>(TimeController);
        var movedSplines = new List<Bezier>(MovedSplines);
        var rotationCurves = new List<Vector3Curves>(RotationCurves);
        var scaledCurves = new List<Vector3Curves>(ScaledCurves);
        var isRotationCurves = new List<bool>(UseRotation);
        var dynamicRotationExtreme = new List<bool>(DynamicRotationExtreme);
        var dynamicRotationExtremeFirst = new List<float>(DynamicRotationExtremeFirst);
        var dynamicRotationExtremeLast = new List<float>(DynamicRotationExtremeLast);
        var isScalingCurves = new List<bool>(UseScale);
        var autoRotation = new List<AutoAnimationType>(AutoRotation);

        lodDistances.RemoveAt(index);
        isSpeedController.RemoveAt(index);
        speedCurve.RemoveAt(index);
        timeController.RemoveAt(index);
        movedSplines.RemoveAt(index);
        rotationCurves.RemoveAt(index);
        scaledCurves.RemoveAt(index);
        isRotationCurves.RemoveAt(index);
        dynamicRotationExtreme.RemoveAt(index);
        if (index < dynamicRotationExtremeFirst.Count) dynamicRotationExtremeFirst.RemoveAt(index);
        if (index < dynamicRotationExtremeLast.Count) dynamicRotationExtremeLast.RemoveAt(index);
        isScalingCurves.RemoveAt(index);
        autoRotation.RemoveAt(index);

        LodDistances = lodDistances.ToArray();
        IsSpeedController = isSpeedController.ToArray();
        SpeedCurve = speedCurve.ToArray();
        TimeController = timeController.ToArray();
        MovedSplines = movedSplines.ToArray();
        RotationCurves = rotationCurves.ToArray();
        ScaledCurves = scaledCurves.ToArray();
        UseRotation = isRotationCurves.ToArray();
        DynamicRotationExtreme = dynamicRotationExtreme.ToArray();
        DynamicRotationExtremeFirst = dynamicRotationExtremeFirst.ToArray();
        DynamicRotationExtremeLast = dynamicRotationExtremeLast.ToArray();
        UseScale = isScalingCurves.ToArray();
        AutoRotation = autoRotation.ToArray();
    }

    /// <summary>
    /// Moves LOD index to the position its new threshold belongs at and returns that position.
    /// newIndex becomes the last other LOD with a smaller threshold, or -1 if there is none. Moving
    /// toward the front adds one so the LOD sits after it; moving back needs no change, since
    /// removal shifts later entries down. Example with 10, 20, 30, 40: index 0 set to 35 ends at 2,
    /// and index 3 set to 15 ends at 1.
    /// </summary>
    public int SetNewLodValue(int index, float newDictance) {
        // An unchanged value returns early, and an index outside LodDistances throws here.
        if (Mathf.Abs(newDictance - LodDistances[index]) < float.Epsilon) return index;
        var newIndex = -1;
        for (int i = 0; i < LodDistances.Length; i++) {
            if (i == index) continue;
            if (LodDistances[i] < newDictance) {
                newIndex = i;
            }
        }

        // If the computed position equals index, the helper returns each array unchanged, as when
        // 20 is set to 25 among 10, 20, 30.
        if (newIndex != index) {
            if (index > newIndex) ++newIndex;
            LodDistances = CacheThanRemoveThanInsert(LodDistances, index, newIndex);
            IsSpeedController = CacheThanRemoveThanInsert(IsSpeedController, index, newIndex);
            SpeedCurve = CacheThanRemoveThanInsert(SpeedCurve, index, newIndex);
            TimeController = CacheThanRemoveThanInsert(TimeController, index, newIndex);
            MovedSplines = CacheThanRemoveThanInsert(MovedSplines, index, newIndex);
            RotationCurves = CacheThanRemoveThanInsert(RotationCurves, index, newIndex);
            ScaledCurves = CacheThanRemoveThanInsert(ScaledCurves, index, newIndex);
            UseRotation = CacheThanRemoveThanInsert(UseRotation, index, newIndex);
            UseScale = CacheThanRemoveThanInsert(UseScale, index, newIndex);
            DynamicRotationExtreme = CacheThanRemoveThanInsert(DynamicRotationExtreme, index, newIndex);
            DynamicRotationExtremeFirst = CacheThanRemoveThanInsert(DynamicRotationExtremeFirst, index, newIndex);
            DynamicRotationExtremeLast = CacheThanRemoveThanInsert(DynamicRotationExtremeLast, index, newIndex);
            AutoRotation = CacheThanRemoveThanInsert(AutoRotation, index, newIndex);
            index = newIndex;
        }

        LodDistances[index] = newDictance;
        return index;
    }

    /// <summary>
    /// Moves one element: a, b, c, d moved from 0 to 2 gives b, c, a, d. Equal indexes return the
    /// same array instance.
    /// </summary>
    private T[] CacheThanRemoveThanInsert<T>(T[] array, int indexRemove, int indexInsert) {
        if (indexRemove != indexInsert) {
            var cached = array[indexRemove];
            var list = new List<T>(array);
            list.RemoveAt(indexRemove);
            list.Insert(indexInsert, cached);

            return list.ToArray();
        }

        return array;
    }

    #endregion

    #region Наращиваемый функционал

    /// <summary>
    /// An out-of-range lod yields Vector3.zero.
    /// </summary>
    public Vector3 GetPositionByTime(float time, int lod) {
        if (lod >= 0 && lod < MovedSplines.Length)
            return MovedSplines[lod].GetPoint(time);

        return Vector3.zero;
    }

    /// <summary>
    /// x.x moves the start x right, and x.y moves the end x left.
    /// </summary>
    public Vector3 GetPositionByTimeWithXOffset(float time, int lod, Vector2 x) {
        if (lod >= 0 && lod < MovedSplines.Length)
            return MovedSplines[lod].GetPoint(time, x);

        return Vector3.zero;
    }

    /// <summary>
    /// Gives raw Euler angles from the LOD's three curves, without the start/end blending.
    /// </summary>
    public Vector3 GetRotateByTime(float time, int lod) {
        if (lod >= 0 && lod < RotationCurves.Length)
            return GetVectorByCurve(RotationCurves[lod], time);

        return Vector3.zero;
    }

    private Vector3 GetVectorByCurve(Vector3Curves curve, float time) {
        return curve.Evaluate(time);
    }

    /// <summary>
    /// Reads the first key (left) or the last key of each axis curve, that is, the angle the curve
    /// starts or ends on. Each axis needs at least one key.
    /// </summary>
    private Vector3 GetVectorByCurve(Vector3Curves curve, bool left) {
        var newVector3 = new Vector3();
        for (var i = 0; i < 3; i++) {
            var keys = curve[i].keys;
            newVector3[i] = keys[left ? 0 : keys.Length - 1].value;
        }

        return newVector3;
    }

    /// <summary>
    /// Dynamic LODs stretch time by 1 + first + last so that both blend phases fit. Example with
    /// first 0.2, last 0.3 and speed 1.5: time 0.1 gives 0.15, blending start toward the first key
    /// at 0.75. Time 0.5 gives 0.75, which samples the curve at 0.55. Time 0.9 gives 1.35, blending
    /// the last key toward end at 0.5.
    /// </summary>
    public Quaternion GetRotateByTime(float time, int lod, Quaternion start, Quaternion end) {
        if (lod >= 0 && lod < RotationCurves.Length) {
            // A DynamicRotationExtreme array too short for lod counts as false, and short
            // extreme-time arrays give 0.
            var dynamicCurve = DynamicRotationExtreme.Length > lod && DynamicRotationExtreme[lod];
            var curve = RotationCurves[lod];
            float extremeFirst, normalizedTime;
            if (dynamicCurve) {
                extremeFirst = DynamicRotationExtremeFirst.Length > lod ? DynamicRotationExtremeFirst[lod] : 0f;
                float extremeLast = DynamicRotationExtremeLast.Length > lod ? DynamicRotationExtremeLast[lod] : 0f;
                //Дополнительные стадии перехода
                var normalizedSpeed = (1f + extremeLast + extremeFirst) / (1f);
                normalizedTime = time * normalizedSpeed;
                // Compares scaled time with extremeFirst, the same time the blend ratio uses.
                if (normalizedTime < extremeFirst) {
                    var firstValue = Quaternion.Euler(GetVectorByCurve(curve, true));
                    return Quaternion.Lerp(start, firstValue, normalizedTime / extremeFirst);
                } //Стартовая точка анимации

                // The curve phase spans normalized time from first to 1 + first.
                var extremeLastLimit = 1f + extremeFirst;
                if (normalizedTime > extremeLastLimit) {
                    var lastValue = Quaternion.Euler(GetVectorByCurve(curve, false));
                    return Quaternion.Lerp(lastValue, end, (normalizedTime - extremeLastLimit) / (extremeLast));
                } //Финальная точка перехода
            } else {
                extremeFirst = 0f;
                normalizedTime = time;
            }
            
            // Subtracting extremeFirst maps the middle phase onto the range 0 to 1.
            return Quaternion.Euler(GetVectorByCurve(curve, normalizedTime - extremeFirst));
        }

        return Quaternion.identity;
    }

    #endregion

    public enum AutoAnimationType
    {
        None,
        Constant,
        Linear,
        EaseInOut
    }
    
    [System.Serializable]
    public class Vector3Curves {
        [SerializeField] public AnimationCurve X;
        [SerializeField] public AnimationCurve Y;
        [SerializeField] public AnimationCurve Z;

        /// <summary>
        /// Each axis is constant at value from start to end.
        /// </summary>
        public Vector3Curves(float start, float end, float value) {
            X = AnimationCurve.Constant(start, end, value);
            Y = AnimationCurve.Constant(start, end, value);
            Z = AnimationCurve.Constant(start, end, value);
        }

        public Vector3 Evaluate(float time) {
            return new Vector3(X.Evaluate(time), Y.Evaluate(time), Z.Evaluate(time));
        }

        /// <summary>
        /// 0 gives X, 1 gives Y, and any other index gives Z.
        /// </summary>
        public AnimationCurve this[int i] {
            get {
                switch (i) {
                    case 0:
                        return X;
                    case 1:
                        return Y;
                    default:
                        return Z;
                }
            }
        }
    }
}
