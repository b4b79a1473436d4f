using Microsoft.Ccr.Core;
using Microsoft.Dss.Core.Attributes;
using Microsoft.Dss.Core.DsspHttp;
using Microsoft.Dss.ServiceModel.Dssp;
using NormeNo.Proxy;
using W3C.Soap;

namespace NormeNo.GetVariableExample
{
    /// <summary>
    /// GetVariableExample Contract class
    /// </summary>
    public sealed class Contract
    {
        /// <summary>
        /// Service Implementation Contract identifier
        /// </summary>
        public const string Identifier = "http://www.normeno.com/2008/12/getvariableexample.html";
    }

    /// <summary>
    /// GetVariableExample state
    /// </summary>
    [DataContract]
    public class GetVariableExampleState
    {
    }

    /// <summary>
    /// GetVariableExample Main Operations Port
    /// </summary>
    public class GetVariableExampleOperations : PortSet<DsspDefaultLookup, DsspDefaultDrop, Get>
    {
        /// <summary>
        /// Posts a default lookup request
        /// </summary>
        public virtual PortSet<LookupResponse, Fault> DsspDefaultLookup()
        {
            // The overloads that take no body always send a freshly built default body.
            LookupRequestType body = new LookupRequestType();
            DsspDefaultLookup op = new DsspDefaultLookup(body);
            Post(op);
            // The caller gets either a LookupResponse or a Fault on the returned port.
            return op.ResponsePort;
        }

        /// <summary>
        /// Posts a lookup request with the given body
        /// </summary>
        public virtual PortSet<LookupResponse, Fault> DsspDefaultLookup(LookupRequestType body)
        {
            DsspDefaultLookup op = new DsspDefaultLookup();
            // A null body is replaced by a default one, so the posted operation never carries a
            // null body.
            op.Body = body ?? new LookupRequestType();
            Post(op);
            return op.ResponsePort;
        }

        /// <summary>
        /// Posts a default drop request
        /// </summary>
        public virtual PortSet<DefaultDropResponseType, Fault> DsspDefaultDrop()
        {
            DropRequestType body = new DropRequestType();
            DsspDefaultDrop op = new DsspDefaultDrop(body);
            Post(op);
            return op.ResponsePort;
        }

        /// <summary>
        /// Posts a drop request with the given body
        /// </summary>
        public virtual PortSet<DefaultDropResponseType, Fault> DsspDefaultDrop(DropRequestType body)
        {
            DsspDefaultDrop op = new DsspDefaultDrop();
            // As with lookup, a null drop body falls back to a default DropRequestType.
            op.Body = body ?? new DropRequestType();
            Post(op);
            return op.ResponsePort;
        }

        /// <summary>
        /// Posts a get request
        /// </summary>
        public virtual PortSet<GetVariableExampleState, Fault> Get()
        {
            // The request goes to the main port, where GetHandler replies with the current service
            // state.
            GetRequestType body = new GetRequestType();
            Get op = new Get(body);
            Post(op);
            return op.ResponsePort;
        }

        /// <summary>
        /// Posts a get request with the given body
        /// </summary>
        public virtual PortSet<GetVariableExampleState, Fault> Get(GetRequestType body)
        {
            Get op = new Get();
            // A null body falls back to a default request, so this behaves the same as the Get
            // overload with no parameters.
            op.Body = body ?? new GetRequestType();
            Post(op);
            return op.ResponsePort;
        }
    }

    /// <summary>
    /// GetVariableExample Get Operation
    /// </summary>
    public class Get : Get<GetRequestType, PortSet<GetVariableExampleState, Fault>>
    {
        /// <summary>
        /// GetVariableExample Get Operation
        /// </summary>
        public Get()
        {
        }

        /// <summary>
        /// GetVariableExample Get Operation
        /// </summary>
        public Get(GetRequestType body)
            :
            base(body)
        {
        }

        /// <summary>
        /// GetVariableExample Get Operation
        /// </summary>
        public Get(GetRequestType body, PortSet<GetVariableExampleState, Fault> responsePort)
            :
            base(body, responsePort)
        {
        }
    }
}
