namespace EvdeFen.Cache
{
    /// <summary>
    /// What a cache database allows: I lists the statements it takes (CREATE, ALTER, DROP,
    /// INSERT, ... ; null allows all), d the connection properties that name its database, G
    /// sends stored procedures as text, K uses the column names as given, aur marks a database
    /// whose catalog is its connection's database.
    /// </summary>
    public class SchemaOptions
    {
        public string[] I;
        public string[] d;
        public bool G;
        public bool K;
        public bool aur;
    }
}
