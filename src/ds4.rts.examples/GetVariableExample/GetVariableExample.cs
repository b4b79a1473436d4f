using Microsoft.Ccr.Core;
using Microsoft.Dss.Core;
using Microsoft.Dss.Core.Attributes;
using Microsoft.Dss.ServiceModel.Dssp;
using Microsoft.Dss.ServiceModel.DsspServiceBase;
using NormeNo.Proxy;
using System.Collections.Generic;
using System.ComponentModel;
using W3C.Soap;


namespace NormeNo.GetVariableExample
{
    /// <summary>
    /// Implementation class for GetVariableExample
    /// </summary>
    [DisplayName("GetVariableExample")]
    [Description("The GetVariableExample Service")]
    [Contract(Contract.Identifier)]
    public class GetVariableExampleService : DsspServiceBase
    {

        /// <summary>
        /// Order matters: the subscription is made before the capture settings and the program are
        /// sent, so any notifications they cause reach _realmNotify.
        /// </summary>
        protected override void Start()
        {
            // base.Start() activates the main port handlers, so GetHandler can receive requests
            // from this point on.
            base.Start();

            // connect to NormeNo via RRCAPI
            _realmPort.Subscribe(_realmNotify);

            // before running we must tell it what frame we are interested in
            SetCaptureRequest request = new SetCaptureRequest();
            request.captureImage = false;
            // Only variables are captured; image capture is turned off.
            request.captureVariable = true;
            request.Hostname = "localhost";
            request.Port = 6060;

            _realmPort.SetCapture(request);

            // tell it what program we want to load as well
            ExecuteProgramRequest program_request = new ExecuteProgramRequest();
            // GetVariable asks for COG_X and COG_Y, and this program is relied on to supply them.
            program_request.Source = "<Center_of_Gravity></Center_of_Gravity>";

            // Notifications that arrive before the receiver below is active stay queued on
            // _realmNotify. The receiver is persistent, so every UpdateFrame spawns a new
            // GetVariable, and queries can overlap.
            _realmPort.ExecuteProgram(program_request);

            // notify ourselves of a new image and process it
            Activate(Arbiter.Receive(true, _realmNotify,
                 delegate(UpdateFrame hasframe)
                 {
                     // spawn a iterator so we can make calls that return a results within our current code
                     SpawnIterator(GetVariable);
                 }));
        }

        /// <summary>
        /// Service Handler
        /// </summary>
        /// <param name="get"></param>
        /// <returns></returns>
        [ServiceHandler(ServiceHandlerBehavior.Exclusive)]
        public virtual IEnumerator<ITask> GetHandler(Get get)
        {
            get.ResponsePort.Post(_state);
            yield break;
        }

        /// <summary>
        /// Retrieves a variable of type center of gravity
        /// </summary>
        /// <returns></returns>
        public IEnumerator<ITask> GetVariable()
        {
            // create a query to get the variables that we are interested in
            QueryVariablesRequest q = new QueryVariablesRequest();
            // The values come back by position, so the order of these names decides which index
            // holds COG_X and which holds COG_Y.
            q._names = new System.Collections.Generic.List<string>();
            q._names.Add("COG_X");
            q._names.Add("COG_Y");

            // Exactly one of the two handlers runs, depending on whether a response or a Fault
            // arrives.
            yield return Arbiter.Choice(_realmPort.QueryVariables(q),
                delegate(NormeNo.Proxy.QueryVariablesResponse res)
                {
                    // results are returned in values which is a list of strings
                    System.Console.WriteLine("COG: " + res._values[0] + "," + res._values[1]);
                },
                delegate(Fault f)
                {
                    LogError(LogGroups.Console, "Could not query webcam frame", f);
                });
        }




        /// <summary>
        /// Only one instance of this service may exist at this path.
        /// </summary>
        [ServicePort("/getvariableexample", AllowMultipleInstances=false)]
        GetVariableExampleOperations _mainPort = new GetVariableExampleOperations();

        /// <summary>
        /// CreateAlways starts a new partner instance instead of reusing an existing one.
        /// </summary>
        [Partner("realm", Contract = NormeNo.Proxy.Contract.Identifier, CreationPolicy = PartnerCreationPolicy.CreateAlways)]
        private NormeNo.Proxy.InterfaceOperations _realmPort = new NormeNo.Proxy.InterfaceOperations();
        /// <summary>
        /// This port only receives subscription notifications, which keeps them apart from the
        /// request port.
        /// </summary>
        private NormeNo.Proxy.InterfaceOperations _realmNotify = new NormeNo.Proxy.InterfaceOperations();


        GetVariableExampleState _state = new GetVariableExampleState();


        public GetVariableExampleService(DsspServiceCreationPort creationPort)
            : 
            base(creationPort)
        {
        }
    }
}
