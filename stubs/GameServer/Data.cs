// Stand-in for the game's web server (not the real one): the rows it keeps in memory.
namespace GameServer
{
    public class Account
    {
        public string Username;
        public string Password;
        public int BytesCurrent;
        public string IconName;
    }

    public class SecurityAnswer
    {
        public string Username;
        public int QuestionID;
        public string Answer;
    }

    public class SharedTest
    {
        public int TestID;
        public string TestName;
        public string Subject;
        public string NumQuestions;
        public string TimeLimit;
        public int TotalAttempts;
        public string TestAuthor;
        public string TestData;
    }

    public class TestAttempt
    {
        public string Username;
        public int TestID;
        public int AttemptNumber;
        public string TestScore;
    }
}
