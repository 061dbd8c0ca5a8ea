// Stand-in for DHI's MIKE Zero library (DHI.Generic.MikeZero.DFS.dfs123): not DHI's code.
namespace DHI.Generic.MikeZero.DFS.dfs123
{
    public class Dfs2File : DfsFile
    {
    }

    public class Dfs3File : DfsFile
    {
    }

    public class Dfs2Builder : DfsBuilder
    {
        public static new Dfs2Builder Create(string fileTitle, string appTitle, int appVersion)
        {
            return Init(new Dfs2Builder(), fileTitle, appTitle, appVersion);
        }

        public new Dfs2File GetFile()
        {
            return Write(new Dfs2File());
        }
    }

    public class Dfs3Builder : DfsBuilder
    {
        public static new Dfs3Builder Create(string fileTitle, string appTitle, int appVersion)
        {
            return Init(new Dfs3Builder(), fileTitle, appTitle, appVersion);
        }

        public new Dfs3File GetFile()
        {
            return Write(new Dfs3File());
        }
    }
}
