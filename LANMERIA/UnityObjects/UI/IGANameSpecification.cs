namespace LANMERIA.UnityObjects.UI
{
    public class IGANameSpecification : ISpecificationFilter<Data.IGAData>
    {
        private readonly string _name;

        public IGANameSpecification(string name)
        {
            _name = name;
        }

        public bool IsSatisfiedBy(Data.IGAData item)
        {
            // A null or empty filter matches every item; otherwise both sides are lowercased, so
            // "ore" matches a name like "Core Unit".
            return string.IsNullOrEmpty(_name) || item.Name.ToLower().Contains(_name.ToLower());
        }
    }
}
