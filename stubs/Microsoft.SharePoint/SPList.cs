// A stand-in for SharePoint lists, content types and list templates (Microsoft.SharePoint), not the real thing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.SharePoint
{
    public class SPListTemplate
    {
        public SPListTemplate(Guid featureId, int type)
        {
            FeatureId = featureId;
            Type_Client = type;
        }
        public Guid FeatureId { get; private set; }
        public int Type { get { return Type_Client; } }
        public int Type_Client { get; private set; }
    }

    public class SPListTemplateCollection : IEnumerable
    {
        private readonly List<SPListTemplate> templates = new List<SPListTemplate>();
        /// <summary>Host side: registers a template on the web.</summary>
        public void Add(SPListTemplate template) { templates.Add(template); }
        public IEnumerator GetEnumerator() { return templates.GetEnumerator(); }
    }

    public class SPList
    {
        public SPList(Guid templateFeatureId, int baseTemplate)
        {
            ID = Guid.NewGuid();
            TemplateFeatureId = templateFeatureId;
            BaseTemplate = baseTemplate;
            ContentTypes = new SPContentTypeCollection();
        }
        public Guid ID { get; private set; }
        public Guid TemplateFeatureId { get; private set; }
        public int BaseTemplate { get; private set; }
        public SPContentTypeCollection ContentTypes { get; private set; }
    }

    public class SPListCollection : IEnumerable<SPList>
    {
        private readonly List<SPList> lists = new List<SPList>();
        public SPList this[int index] { get { return lists[index]; } }
        public SPList Add(SPList list) { lists.Add(list); return list; }
        public IEnumerator<SPList> GetEnumerator() { return lists.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>A content type id: hex text, a child's id starts with its parent's.</summary>
    public struct SPContentTypeId
    {
        private readonly string id;
        public SPContentTypeId(string id) { this.id = id; }
        public override string ToString() { return id; }
    }

    public class SPContentType
    {
        /// <summary>A parent of null makes the content type its own parent, as the root is.</summary>
        public SPContentType(string id, SPContentType parent)
        {
            Id = new SPContentTypeId(id);
            Parent = parent ?? this;
        }
        public SPContentTypeId Id { get; private set; }
        public SPContentType Parent { get; private set; }
    }

    public class SPContentTypeCollection : IEnumerable<SPContentType>
    {
        private readonly List<SPContentType> types = new List<SPContentType>();
        public int Count { get { return types.Count; } }
        public SPContentType this[int index] { get { return types[index]; } }
        public SPContentType Add(SPContentType contentType) { types.Add(contentType); return contentType; }
        public IEnumerator<SPContentType> GetEnumerator() { return types.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
