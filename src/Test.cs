/*
 * Runs a LINQ grouping demo when the component starts. It counts defects per assignee, sorts the
 * groups by count and logs each pair followed by a blank line. A second routine groups records by
 * id and logs every group, and both routines use small nested classes that only hold fields.
 */
using UnityEngine;
using System.Collections.Generic;
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using System.Linq;

public class Test : MonoBehaviour {

	public int PlayerHealth = 1;
	public int PlayerExperience = 2;

	void Start () {
		TestContinuation();
	}

	private void TestContinuation()
	{

		List<Defect> defects = new List<Defect>()
		{
			new Defect(1,"title1","PersonA"),
			new Defect(2,"title2","PersonB"),
			new Defect(3,"title3","PersonA"),
			new Defect(4,"title4","PersonA"),
			new Defect(5,"title5","PersonB"),
			new Defect(6,"title6","PersonB"),
			new Defect(7,"title7","PersonB"),
			new Defect(8,"title8","PersonA"),
			new Defect(9,"title9","PersonA"),
			new Defect(10,"title10","PersonA"),
			new Defect(11,"title11","PersonB"),
			new Defect(12,"title12","PersonA"),
		};

		// Groups by AssignedTo, projects each group to its key and size, then sorts ascending by
		// size; with this data the groups hold 7 and 5 defects, so the group of 5 is logged first.
		var defectsPerAssignee = from x in defects
			group x by x.AssignedTo into grouped
			select new
			{
                Assignee =grouped.Key,
                Count = grouped.Count()
            } into result
			orderby result.Count
			select result;

		foreach(var item in defectsPerAssignee)
		{
			Debug.Log(item.Assignee + " " + item.Count);
			Debug.Log(string.Empty);
		}
	}

	private void TestSomething()
	{
		List<AA> AAList = new List<AA>();
		List<BB> BBList = new List<BB>();
		
		AAList.Add(new AA(1,"ena"));
		AAList.Add(new AA(1,"enaena"));
		AAList.Add(new AA(2,"dyo"));
		AAList.Add(new AA(3,"tria"));
		AAList.Add(new AA(4,"tessera"));
		AAList.Add(new AA(8,"oktw"));
		
		BBList.Add(new BB(1,11));
		BBList.Add(new BB(1,111));
		BBList.Add(new BB(1,1111));
		BBList.Add(new BB(1,11111));
		BBList.Add(new BB(1,111111));
		BBList.Add(new BB(3,333));
		BBList.Add(new BB(3,3333));
		BBList.Add(new BB(3,33333));
		BBList.Add(new BB(4,44));
		BBList.Add(new BB(5,55));
		
		// GroupBy keeps the order in which keys first appear, so the groups log as ids 1, 3, 4 and
		// 5, holding 5, 3, 1 and 1 records.
		var GroupByIds = BBList.GroupBy(oneB => oneB.Id,oneB=>oneB);
		foreach(var unit in GroupByIds)
		{
			Debug.Log(unit.Key);
			foreach(var oneB in unit)
			{
				Debug.Log(oneB.Id + " " + oneB.Age);
			}
			Debug.Log(string.Empty);
		}
	}


	internal class Defect
	{
		public int Id;
		public string Title;
		public string AssignedTo;
		
		public Defect(int id,string title,string assignedTo)
		{
			Id = id;
			Title = title;
			AssignedTo = assignedTo;
		}
		
	}
	
	internal class AA
	{
		public int Id;
		public string Name;
		public AA(int id,string name)
		{
			Id = id;
			Name = name;
		}
	}

	internal class BB
	{
		public int Id;
		public int Age;
		public BB(int id,int age)
		{
			Id = id;
			Age = age;
		}
	}

}
