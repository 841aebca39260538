using System;
using System.ServiceModel;

namespace KPnCgapeBD.ServiceReference
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
	[System.ServiceModel.ServiceContractAttribute(Namespace="http://kactus", ConfigurationName="ServiceReference.IKPnCgapeWCF", SessionMode=System.ServiceModel.SessionMode.Required)]
	public interface IKPnCgapeWCF
	{
		
		[System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKPnCgapeWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKPnCgapeWCF/AS_ApplyUpdatesResponse")]
		[System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
		object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
		
		[System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKPnCgapeWCF/AS_GetRecords", ReplyAction="http://kactus/IKPnCgapeWCF/AS_GetRecordsResponse")]
		[System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
		object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);
		
		[System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKPnCgapeWCF/AS_DataRequest", ReplyAction="http://kactus/IKPnCgapeWCF/AS_DataRequestResponse")]
		[System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
		object AS_DataRequest(string ProviderName, object[] Data);
		
		[System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKPnCgapeWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKPnCgapeWCF/AS_GetProviderNamesResponse")]
		object AS_GetProviderNames();
		
		[System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKPnCgapeWCF/AS_GetParams", ReplyAction="http://kactus/IKPnCgapeWCF/AS_GetParamsResponse")]
		[System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
		object AS_GetParams(string ProviderName, ref object OwnerData);
		
		[System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKPnCgapeWCF/AS_RowRequest", ReplyAction="http://kactus/IKPnCgapeWCF/AS_RowRequestResponse")]
		[System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
		object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
		
		[System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKPnCgapeWCF/AS_Execute", ReplyAction="http://kactus/IKPnCgapeWCF/AS_ExecuteResponse")]
		[System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
		void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
         
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKPnCgapeWCF/ProgramLogin", ReplyAction="http://kactus/IKPnCgapeWCF/ProgramLoginResponse")]
		[System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
		int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);
		
		[System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKPnCgapeWCF/Generic", ReplyAction="http://kactus/IKPnCgapeWCF/GenericResponse")]
		[System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
		int Generic(object[] pDataIN, out object[] pDataOUT);
		
		[System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKPnCgapeWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKPnCgapeWCF/BuscarFechaServidorResponse")]
		System.DateTime BuscarFechaServidor();
		
		[System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKPnCgapeWCF/ActualizarSalidas", ReplyAction="http://kactus/IKPnCgapeWCF/ActualizarSalidasResponse")]
		void ActualizarSalidas(string pStCodProg);
		
		[System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKPnCgapeWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKPnCgapeWCF/BuscarPathProgramaArregloResponse")]
		[System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
		void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
		
		[System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKPnCgapeWCF/GenerarRMT", ReplyAction="http://kactus/IKPnCgapeWCF/GenerarRMTResponse")]
		[System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
		int GenerarRMT(object[] pDataIN);
		
		[System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKPnCgapeWCF/AsignaEmpresa", ReplyAction="http://kactus/IKPnCgapeWCF/AsignaEmpresaResponse")]
		[System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
		void AsignaEmpresa(object[] pDataIN);
		
		[System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKPnCgapeWCF/EjecutarSQL", ReplyAction="http://kactus/IKPnCgapeWCF/EjecutarSQLResponse")]
		[System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
		int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
		
		[System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKPnCgapeWCF/Procesar", ReplyAction="http://kactus/IKPnCgapeWCF/ProcesarResponse")]
		[System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
		int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError);
		
		[System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKPnCgapeWCF/GenericMethod", ReplyAction="http://kactus/IKPnCgapeWCF/GenericMethodResponse")]
		[System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
		int GenericMethod(object[] pDataIn, out object[] pDataOut, out string pStError);
	}
}
