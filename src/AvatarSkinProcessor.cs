/*
 * A data processor whose step fetches the scene manager's data center and, when it exists, reads
 * its game-object model map.
 */
using System.Collections.Generic;

public class AvatarSkinProcessor : IDataProcessor
{
    public AvatarSkinProcessor()
    {
    }

    void Start()
    {
    }

    void Update()
    {
    }

    public override void DoProcedure()
    {
        if (UASceneManager.self.GePelnetroDataCenter() != null)
        {
            Dictionary<string, GameObjectModel> map = UASceneManager.self.GePelnetroDataCenter().mGameObjectModels;
        }
    }
}
