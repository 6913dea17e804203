/*
 * Profiles three ways of running the same two-stage routine: Unity coroutines, TaskCoroutine
 * objects wrapping a lambda, and TaskCoroutineArgs objects given an int. Start builds a seeded
 * input array and, for the task modes, creates the task objects once. Update waits 50 frames,
 * launches _testCount routines, waits 10 frames and logs the results, then repeats while
 * _countCreateItems is above zero.
 */
using System;
using System.Collections;
using Extensions.Tasks;
using UnityEngine;

namespace Tasks.TestProfile
{
    public class Test : MonoBehaviour
    {
        enum TypeMode {UnityCorutine, TaskCorutine, TaskCorutineArgs}

        [SerializeField] private int _testCount;
        [SerializeField] private TypeMode _mode;
        [SerializeField] private uint _countCreateItems;

        private int[] _baseArray;
        private long[] _results;
        private int _beginFrame;

        private bool _waitComplete;
        
        private ITask[] _tasks;

        private void Start()
        {
            // A fixed seed gives the same inputs on every run: four values per test, in the range
            // -5000 to 4999.
            var random = new System.Random(585);
            _baseArray = new int[_testCount * 4];
            _results = new long[_testCount];
            for (int i = 0; i < _baseArray.Length; i++)
            {
                _baseArray[i] = random.Next(-5000, 5000);
            }

            var counter = 0;
            
            switch (_mode)
            {
                case TypeMode.TaskCorutine:
                    _tasks = new ITask[_testCount];

                    for (int i = 0; i < _tasks.Length; i++)
                    {
                        // Copying into index gives each lambda its own value; capturing counter
                        // would make every lambda read the one shared variable after the loop
                        // ends.
                        var index = counter;
                        _tasks[counter] = new TaskCoroutine(()=> Logic1(index));
                        counter++;
                    }
                    break;
                
                case TypeMode.TaskCorutineArgs:
                    _tasks = new ITask[_testCount];

                    for (int i = 0; i < _tasks.Length; i++)
                    {
                        // Here counter is passed as an argument, so its current value is used
                        // without a copy.
                        _tasks[counter] = new TaskCoroutineArgs<int>(counter, Logic1);
                        counter++;
                    }
                    break;
            }

            _beginFrame = Time.frameCount + 50;
        }

        private void Update()
        {
            if (Time.frameCount > _beginFrame)
            {
                if (_waitComplete)
                {
                    // Prints only the first ten results, or fewer when the test count is under ten.
                    for (int i = 0; i < Math.Min(10, _results.Length); i++)
                    {
                        Debug.Log("RESULT: " + _results[i]);
                    }

                    // _countCreateItems counts extra runs, so a value of 2 gives three runs; the
                    // last run sets _beginFrame out of reach, and no further runs are launched.
                    if (_countCreateItems == 0)
                        _beginFrame = Int32.MaxValue;
                    else
                    {
                        _countCreateItems--;
                        _waitComplete = false;
                        _beginFrame = Time.frameCount + 50;
                    }
                }
                else
                {
                    _beginFrame = Time.frameCount + 10;
                    
                    switch (_mode)
                    {
                        case TypeMode.UnityCorutine:
                            for (int i = 0; i < _testCount; i++)
                            {
                                StartCoroutine(Logic1(i));
                            }
                            break;
                        
                        case TypeMode.TaskCorutine:
                        case TypeMode.TaskCorutineArgs:
                            // The task modes restart the same task objects on each run, while the
                            // Unity mode starts new coroutines each time.
                            foreach(var test in _tasks)
                                test.Start();
                            break;
                    }
                    
                    _waitComplete = true;
                }
            }
        }

        private IEnumerator Logic1(int i)
        {
            // Each test owns four array slots starting at i * 4. Tracing i = 2 with values 300,
            // -100, 7 and 50: the sum is 200, then 200 / 7 = 28 as long division, then Logic2
            // doubles it to 56 and subtracts 50, storing 6 in _results[2].
            int start = i * 4;
            long result = _baseArray[start];
            result += _baseArray[start+1];
            yield return null;

            int z = _baseArray[start + 2];
            // A zero divisor skips the division and keeps the sum.
            if (z != 0)
            {
                result /= _baseArray[start + 2];
            }
            
            // Logic2 is yielded as a nested routine, so the chain goes on through it in whichever
            // runner started Logic1.
            yield return Logic2(start, result);
        }
        
        private IEnumerator Logic2(int i, long result)
        {
            result *= 2;
            yield return null;
            

            result -= _baseArray[i + 3];
            // Logic2 gets the array offset rather than the test number, so dividing by 4 recovers
            // the test number: offset 8 writes _results[2].
            _results[i / 4] = result;
        }
    }
}
