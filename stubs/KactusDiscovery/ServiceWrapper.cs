// Stand-in de KactusDiscovery.dll del fabricante (no se puede obtener aquí): solo ServiceWrapper<T>,
// que abre un canal de sesión WCF net.tcp hacia el servidor de aplicaciones.
using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        /// <summary>
        /// Crea el canal hacia net.tcp://servidor/conexion
        /// </summary>
        /// <param name="servidor">Servidor (host:puerto)</param>
        /// <param name="conexion">Conexion</param>
        public ServiceWrapper(string servidor, string conexion)
        {
            ChannelFactory<T> fabrica = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + servidor + "/" + conexion));
            Channel = fabrica.CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
