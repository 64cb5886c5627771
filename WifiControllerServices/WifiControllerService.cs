/*
 * Queues HTTP requests to controllers on a local subnet and runs them one at a time on a single
 * background worker, reporting each outcome through per-task callbacks. Public methods such as
 * ScanControllers, SendData, GetProductSettings and GetCapabilityTunings wrap a request in a
 * CommTask and pass it to QueueTask, which enqueues it under a lock and signals an AutoResetEvent.
 * ControllerComm dequeues each task, makes a blocking GET or POST through one shared lazily
 * created HttpClient, and calls CompleteDelegate with the result, or FailDelegate if anything
 * throws. All callbacks therefore run on the worker thread, in queue order.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using Contract.Interface;
using System.Threading.Tasks;
using System.Net.Http;
using Contract.Json;
using Newtonsoft.Json;
using System.Text;
using System.Net;
using System.Threading;
using System.Linq;

namespace WifiControllerServices
{
    public class WifiControllerService : IWifiControllerService
    {
        public enum CommAction
        {
            PostData,
            GetCapability,
            GetProductSettings,
            GetCapabilityTunings
        }

        /// <summary>
        /// Receives the parsed response, which is null for a POST or for a GET that returned a
        /// non-success status.
        /// </summary>
        public delegate void CommCompleteDelegate(object data);
        public delegate void CommFailDelegate(object data);

        /// <summary>
        /// One queued request, with the callbacks that the worker calls once it finishes.
        /// </summary>
        public class CommTask
        {
            public CommAction Action { get; set; }
            public object Data { get; set; }
            public string Path { get; set; }
            public int Channel { get; set; }
            public string Name { get; set; }
            public string IPAddress { get; set; }
            public CommCompleteDelegate CompleteDelegate { get; set; }
            public CommFailDelegate FailDelegate { get; set; }
            public long CreateTime { get; set; }
            public bool Done { get; set; }
        }

        private int _httpTimeout = DefaultHttpTimeout;
        private const string SchemeStr = "http://";       
        private string _subnetString;
        private const int DefaultHttpTimeout = 1000;
        private const string DefaultSubnetString = "192.168.0.0";

        /// <summary>
        /// Wakes the worker after it has gone idle on an empty queue; QueueTask sets it for every
        /// enqueued task.
        /// </summary>
        private AutoResetEvent _wait;

        private HttpClient _httpClient;
        private Locker _locker = new Locker();
        private Queue<CommTask> _queue = new Queue<CommTask>();

        /// <summary>
        /// SubnetString is assigned before the worker starts, so a malformed subnet throws here and
        /// no worker thread is created.
        /// </summary>
        public WifiControllerService(string subnet = DefaultSubnetString, int timeOutMS = DefaultHttpTimeout)
        {
            SubnetString = subnet;
            HttpTimeout = timeOutMS;
            _wait = new AutoResetEvent(false);

            // The worker loop never exits, so each instance keeps one long-running background task
            // for its whole lifetime.
            Task.Factory.StartNew(ControllerComm);
        }

        /// <summary>
        /// Builds the client on first use and returns that same instance afterwards. The timeout is
        /// copied from HttpTimeout only at creation, so changing HttpTimeout after the first
        /// request does not affect the client.
        /// </summary>
        private HttpClient CreateClient()
        {
            if (_httpClient == null)
            {
                HttpClientHandler clientHandler = new HttpClientHandler()
                {
                    UseProxy = true,
                    PreAuthenticate = true,
                    UseDefaultCredentials = false
                };
                _httpClient = new HttpClient(clientHandler);
                _httpClient.Timeout = new TimeSpan(0, 0, 0, 0, HttpTimeout);                
            }

            return _httpClient;
        }

        /// <summary>
        /// Queues one capability request per host index and collects the replies whose product name
        /// starts with WF or WUF. The shared counter is only touched by callbacks on the single
        /// worker, so decrements happen one at a time. Example: indices 1 to 3 give count 3, and
        /// onComplete fires when the third reply or failure brings it to 0. If endSubnetIndex is
        /// below startSubnetIndex, nothing is queued and onComplete is never called.
        /// </summary>
        public void ScanControllers(int startSubnetIndex, int endSubnetIndex, ScanCompleteDelegate onComplete, ScanProgressDelegate onProgress = null)
        {
            int count = endSubnetIndex - startSubnetIndex + 1;
            int startCount = count;

            onProgress?.Invoke(startCount, 0);
            List<ControllerJM> controllers = new List<ControllerJM>();

            for (int counter = startSubnetIndex; counter <= endSubnetIndex; counter++)
            {
                CommTask commTask = new CommTask()
                {
                    Action = CommAction.GetCapability,
                    Path = "/discover?capability",
                    IPAddress = IPAddress(counter),
                    CompleteDelegate = (data) =>
                    {
                        // A failed status gives null here. The address is still counted, but
                        // nothing is added to the list.
                        ControllerJM controller = data as ControllerJM;

                        // If Product is null, StartsWith throws before the counter moves. The
                        // worker's catch then runs FailDelegate, which counts this address once.
                        if (controller != null && IsWFSeries(controller.Product))
                        {
                            controllers.Add(controller);
                        }

                        onProgress?.Invoke(startCount, startCount - count);

                        if (--count == 0)
                        {
                            onComplete?.Invoke(controllers);
                        }
                    },
                    FailDelegate = (data) =>
                    {
                        onProgress?.Invoke(startCount, startCount - count);

                        if (--count == 0)
                        {
                            onComplete?.Invoke(controllers);
                        }
                    },
                    CreateTime = DateTime.Now.Ticks
                };

                QueueTask(commTask);
            }                
        }

        /// <summary>
        /// Ordinal prefix check with no trimming; a null product throws.
        /// </summary>
        private bool IsWFSeries(string product)
        {
            return product.StartsWith("WF") ||
                product.StartsWith("WUF");
        }

        /// <summary>
        /// Failures, including timeouts, are silently dropped by the empty FailDelegate. complete
        /// runs after any HTTP response, whatever its status code.
        /// </summary>
        public void SendData(object data, string iPAddress, string path, Action complete = null)
        {
            CommTask commTask = new CommTask()
            {
                Action = CommAction.PostData,
                Path = path,
                IPAddress = iPAddress,
                Data = data,
                CompleteDelegate = (retData) =>
                {
                    complete?.Invoke();
                },
                FailDelegate = (retData) =>
                {
                },
                CreateTime = DateTime.Now.Ticks
            };

            QueueTask(commTask);
        }

        public void GetProductSettings(string iPAddress, string path, Action<ProductSettingsJM> complete, Action<object> fail = null)
        {
            CommTask commTask = new CommTask()
            {
                Action = CommAction.GetProductSettings,
                Path = path,
                IPAddress = iPAddress,
                CompleteDelegate = (retData) =>
                {
                    ProductSettingsJM settings = retData as ProductSettingsJM;
                    // A request that returns null, such as a non-success status, counts as failed.
                    if (settings != null)
                    {
                        complete?.Invoke(settings);
                    }
                    else
                    {
                        fail?.Invoke(retData);
                    }
                },
                FailDelegate = (retData) =>
                {
                    fail?.Invoke(retData);
                },
                CreateTime = DateTime.Now.Ticks
            };

            QueueTask(commTask);
        }

        /// <summary>
        /// The result is a Newtonsoft JSON token rather than a typed object, or null on a
        /// non-success status.
        /// </summary>
        public void GetCapabilityTunings(string iPAddress, string path, Action<object> complete, Action<object> fail = null)
        {
            CommTask commTask = new CommTask()
            {
                Action = CommAction.GetCapabilityTunings,
                Path = path,
                IPAddress = iPAddress,
                CompleteDelegate = (retData) =>
                {
                    complete?.Invoke(retData);
                },
                FailDelegate = (retData) =>
                {
                    fail?.Invoke(retData);
                },
                CreateTime = DateTime.Now.Ticks
            };

            QueueTask(commTask);
        }

        /// <summary>
        /// Overwrites any CreateTime the caller set, so it always records the moment of enqueueing.
        /// The Set inside the lock pairs with the worker's count check.
        /// </summary>
        public void QueueTask(CommTask commTask)
        {
            commTask.CreateTime = DateTime.Now.Ticks;
            lock (_locker)
            {
                _queue.Enqueue(commTask);
                _wait.Set();
            }
        }

        /// <summary>
        /// Pending tasks are discarded without calling their callbacks, so a scan in progress never
        /// reaches onComplete. A task the worker has already dequeued still finishes.
        /// </summary>
        public void ClearQueue()
        {
            lock (_locker)
            {
                _queue.Clear();
            }
        }

        public int HttpTimeout
        {
            get { return _httpTimeout; }
            set { _httpTimeout = value; }
        }

        private class Locker
        {
            private bool Locked = true;
        }

        private void Log(Exception ex)
        {
        }

        /// <summary>
        /// Processes tasks strictly one at a time, so one slow or timed-out host delays everything
        /// behind it.
        /// </summary>
        private void ControllerComm()
        {
            while (true)
            {
                CommTask commTask = null;

                lock (_locker)
                {
                    if (_queue.Count > 0)
                    {
                        commTask = _queue.Dequeue();
                    }
                }

                // An exception thrown inside a CompleteDelegate is caught here too, so
                // FailDelegate can run after CompleteDelegate has partly run for the same task.
                try
                {
                    if (commTask != null)
                    {
                        switch (commTask.Action)
                        {
                            case CommAction.GetCapability:
                                {
                                    ControllerJM controller = GetController<ControllerJM>(commTask.Path, commTask.IPAddress);
                                    commTask.CompleteDelegate?.Invoke(controller);
                                }
                                break;

                            case CommAction.GetProductSettings:
                                {
                                    ProductSettingsJM settings = GetController<ProductSettingsJM>(commTask.Path, commTask.IPAddress);
                                    commTask.CompleteDelegate?.Invoke(settings);
                                }
                                break;

                            case CommAction.GetCapabilityTunings:
                                {
                                    object data = GetControllerRaw(commTask.Path, commTask.IPAddress);
                                    commTask.CompleteDelegate?.Invoke(data);
                                }
                                break;

                            case CommAction.PostData:
                                {
                                    PostController(commTask.Path, commTask.Data, commTask.IPAddress);
                                    commTask.CompleteDelegate?.Invoke(null);
                                }
                                break;
                        }

                    }
                }
                catch (Exception ex)
                {
                    commTask.FailDelegate?.Invoke(null);

                    Log(ex);
                }

                int count = 0;

                lock (_locker)
                {
                    count = _queue.Count;
                }

                // The worker only waits when the queue is empty. A task enqueued between the count
                // check and WaitOne is not missed, because the AutoResetEvent stays set until one
                // waiter consumes it.
                if (count == 0)
                {
                    _wait.WaitOne();
                }
            }
        }

        /// <summary>
        /// Serializes data to JSON and blocks until the POST completes. A timeout or connection
        /// error surfaces as an exception for the worker's catch; the response itself is not
        /// inspected.
        /// </summary>
        public void PostController(string path, object data, string ipAddress)
        {
            HttpClient httpClient = CreateClient();

            string uri = SchemeStr + ipAddress + path;
            // The Uri constructor throws UriFormatException for a malformed address, before any
            // request is built.
            new Uri(uri);
            string jsonString = JsonConvert.SerializeObject(data);
            HttpRequestMessage requestMessage = new HttpRequestMessage(HttpMethod.Post, uri);
            requestMessage.Content = new StringContent(jsonString, Encoding.UTF8, "application/json");

            try
            {
                Task.Run<HttpResponseMessage>(async () =>
                {
                    return await httpClient.SendAsync(requestMessage);
                }).Wait();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public T GetController<T>(string path, string ipAddress) where T : BaseJM
        {
            T result = null;

            HttpClient httpClient = CreateClient();

            string uri = SchemeStr + ipAddress + path;
            new Uri(uri);
            HttpRequestMessage requestMessage = new HttpRequestMessage(HttpMethod.Get, uri);

            try
            {
                // Wait wraps any failure, including the HttpClient timeout, in an
                // AggregateException, which propagates to ControllerComm.
                Task.Run<T>(async () =>
                {                    
                    HttpResponseMessage response = await httpClient.SendAsync(requestMessage);
                    if (response.IsSuccessStatusCode)
                    {
                        result = JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
                        result.IPAddress = ipAddress;
                    }

                    return result;
                }).Wait();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return result;
        }

        /// <summary>
        /// Same blocking GET pattern as GetController, but with no target type and no IPAddress
        /// stamping.
        /// </summary>
        public object GetControllerRaw(string path, string ipAddress)
        {
            object result = null;

            HttpClient httpClient = CreateClient();

            string uri = SchemeStr + ipAddress + path;
            new Uri(uri);
            HttpRequestMessage requestMessage = new HttpRequestMessage(HttpMethod.Get, uri);

            try
            {
                Task.Run<object>(async () =>
                {
                    try
                    {
                        HttpResponseMessage response = await httpClient.SendAsync(requestMessage);
                        if (response.IsSuccessStatusCode)
                        {
                            // With an object target, Newtonsoft returns a JObject or JArray for
                            // JSON objects and arrays.
                            result = JsonConvert.DeserializeObject<object>(await response.Content.ReadAsStringAsync());
                        }
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }

                    return result;
                }).Wait();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return result;
        }

        public string SubnetString
        {
            get { return _subnetString; }
            set
            {
                if (value != null)
                {
                    string[] segments = value.Split(new char[] { '.' });

                    if (segments.Length != 4)
                    {
                        throw new Exception("Invalid Subnet Data");
                    }

                    int[] subnetInt;

                    try
                    {
                        subnetInt = new int[]
                        {
                        int.Parse(segments[0]),
                        int.Parse(segments[1]),
                        int.Parse(segments[2])
                        };
                    }
                    catch (Exception)
                    {
                        throw new Exception("Invalid Subnet Data");
                    }

                    _subnetString = String.Join(".", subnetInt.Select(f => f.ToString())) + ".";
                }
            }
        }

        protected string IPAddress(int index)
        {
            return SubnetString + index;
        }        
    }
}
