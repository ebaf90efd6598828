using UnityEngine;
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.DalneTia
{
    //кидаем событие для Лоадинга - там оно вешается на экран ожидания
    // event для отправки старта начала закачки - из первой сцены с лоадингом.
    
    public class StartDownloadAllAssets : SynapseCommand
    {
      
    }
}
